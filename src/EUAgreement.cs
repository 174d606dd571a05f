/*
 * Switches an agreement dialog between its main and continue panels, hides the dialog on Continue,
 * and quits on Exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class EUAgreement : MonoBehaviour
{
    public GameObject m_MainPanel;
    public GameObject m_ContinuePanel;


    public Button m_ContinueBut;
    public Button m_CloseBut;
    public Button m_AgreeBut;
    public Button m_ExitBut;

    /// <summary>
    /// Close and Agree set the two panels to opposite states, so exactly one panel shows
    /// afterwards.
    /// </summary>
    public void Close()
    {
        m_ContinuePanel.SetActive(true);
        m_MainPanel.SetActive(false);

    }
    public void Continue()
    {
        gameObject.SetActive(false);
    }
    public void Agree()
    {
        m_ContinuePanel.SetActive(false);
        m_MainPanel.SetActive(true);
    }
    public void Exit()
    {
        Debug.LogError("Quit Game");
        Application.Quit();
    }
}
