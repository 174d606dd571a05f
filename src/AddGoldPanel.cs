/*
 * Shows a gold gain such as "500 ×2" and hides itself through a TimedAction. That action is
 * created fresh on each enable and clears itself when it fires, and Update ticks it only while it
 * is set.
 */
using GameBasic;
using TMPro;
using UnityEngine;

public class AddGoldPanel : MonoBehaviour
{
    public TextMeshProUGUI m_AddGoldText;
    private GameBasic.TimedAction m_CloseDelay;

    private void OnEnable()
    {
        m_CloseDelay = new TimedAction(() =>
        {
            m_CloseDelay = null;
            this.gameObject.SetActive(false);

        }, 2f, 2f, null, null);
    }




    public void OpenAddGoldPanel(string addgold,int p=2) {
        this.gameObject.SetActive(true);
        m_AddGoldText.text = addgold + " ×" + p;
    }

    private void Update()
    {
        if (m_CloseDelay!=null)
        {
            m_CloseDelay.Update();

        }
    }
}
