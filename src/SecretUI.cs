/*
 * Drives the start-screen privacy dialog: showStart and showDataMgr switch between two panels and
 * reset their child views, while clickBtn handles button codes by toggling children, saving the
 * secretAgree preference, closing or quitting.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 首页隐私页面
/// </summary>
public class SecretUI : MonoBehaviour
{
    public GameObject startUI;
    public GameObject dataMgrUI;

    private void Start()
    {

    }
    public void showStart()
    {
        startUI.SetActive(true);
        dataMgrUI.SetActive(false);
        // Children are looked up by name with Transform.Find, which returns null if the name is
        // absent, so renaming askbg or reAskbg in the scene breaks these calls.
        startUI.transform.Find("askbg").gameObject.SetActive(true);
        startUI.transform.Find("reAskbg").gameObject.SetActive(false);
    }

    public void showDataMgr()
    {
        startUI.SetActive(false);
        dataMgrUI.SetActive(true);
        dataMgrUI.transform.Find("btnbg").gameObject.SetActive(true);
        dataMgrUI.transform.Find("collectMsg").gameObject.SetActive(false);
    }
    /// <summary>
    /// Codes 0 and 2 save agreement and close; 3 and 6 save refusal and quit; 4 erases all saved
    /// preferences and quits; 7 and 9 close without saving; unlisted codes do nothing.
    /// </summary>
    public void clickBtn(int btnType)
    {
        if (btnType == 0)
        {
            PlayerPrefs.SetInt("secretAgree", 1);
            close();
        }
        else if (btnType == 1)
        {
            startUI.transform.Find("askbg").gameObject.SetActive(false);
            startUI.transform.Find("reAskbg").gameObject.SetActive(true);
        }
        else if (btnType == 8)
        {
            // Reads msg1's current state, then flips msg1 and gives msg2 the old value, so exactly
            // one of the two shows after the swap.
            bool tmpIsMsg1 = startUI.transform.Find("askbg").Find("msg1").gameObject.activeSelf;
            startUI.transform.Find("askbg").Find("msg1").gameObject.SetActive(!tmpIsMsg1);
            startUI.transform.Find("askbg").Find("msg2").gameObject.SetActive(tmpIsMsg1);
        }
        else if (btnType == 2)
        {
            PlayerPrefs.SetInt("secretAgree", 1);
            close();
        }
        else if (btnType == 3)
        {
            PlayerPrefs.SetInt("secretAgree", 0);
            Application.Quit();
        }
        else if (btnType == 4)
        {
            //退出
            PlayerPrefs.DeleteAll();
            Application.Quit();
        }
        else if (btnType == 5)
        {
            dataMgrUI.transform.Find("btnbg").gameObject.SetActive(false);
            dataMgrUI.transform.Find("collectMsg").gameObject.SetActive(true);
        }
        else if (btnType == 6)
        {
            PlayerPrefs.SetInt("secretAgree", 0);
            Application.Quit();
        }
        else if (btnType == 7 || btnType == 9)
        {
            close();
        }
    }
    private void close()
    {
        gameObject.SetActive(false);
    }

}
