using UnityEngine;
using UnityEngine.UI;

public class UIPerstigeTipsPanel : MonoBehaviour
{
    /// <summary> 
    /// Component
    /// </summary>
    [Header("Component")]
    public Text m_TitleText;
    public Text m_CenterText;
    public Button m_ContinueButton;
    public Text m_ContinueButText;
    public Button m_CancelButton;
    public Text m_CancelButText;
    /// <summary> 
    /// External
    /// </summary>
    [Header("External")]
    public int m_Index;
    /// <summary> 
    /// Using Class
    /// </summary>
    [Header("Using Class")]
    UserData userdata;
    UIMain uimain;
    // Start is called before the first frame update
    void Start()
    {
        userdata = UserData.instance;
        uimain = GameMain.uiMain;
        UpdateTextLanguage();
        m_ContinueButton.onClick.AddListener(delegate () {
            Perstige(); });
        m_CancelButton.onClick.AddListener(delegate () { gameObject.SetActive(false); });
    }

    private void OnEnable()
    {
        UpdateTextLanguage();
        UPDAFont();
    }

    public void UPDAFont()
    {
        m_TitleText.font = GameMain.uiMain.ChangeFont();
        m_CenterText.font = GameMain.uiMain.ChangeFont();
        m_ContinueButText.font = GameMain.uiMain.ChangeFont();
        m_CancelButText.font = GameMain.uiMain.ChangeFont();
    }

    /// <summary>
    /// update the text on this panel
    /// </summary>
    public void UpdateTextLanguage()
    {
        m_TitleText.text = GameMain.instance.GetGameLanguageText("Warning");
        m_CenterText.text = GameMain.instance.GetGameLanguageText("PerstigeTipsText");
        m_ContinueButText.text = GameMain.instance.GetGameLanguageText("Buy");
        m_CancelButText.text = GameMain.instance.GetGameLanguageText("Cancel");
    }

    /// <summary>
    /// purchase
    /// </summary>
    private void Perstige()
    {
        uimain.GetBigBallPanel().CreateNewGame();
        if (m_Index == 0)
        {
            UnityADSClass.m_Instance.ToAndroidMessage("{\"type\":\"level_zs\"}");
        }
        BigBallBody m_BigBallBody = Instantiate(GameMain.instance._BigBallBody, Vector3.zero, Quaternion.identity);
        m_BigBallBody.transform.parent = GameMain.worldRoot._BigBallList.transform;
        m_BigBallBody._Sprite.sprite = GameController.instance.GetBall_Prestige_Sprite("BigRocket_" + m_Index);
        m_BigBallBody._BallID = m_Index;
        m_BigBallBody._Damage = GameResInfo.instance.BigBallBodyData[m_Index].damage;
        m_BigBallBody._DamageIndex = GameResInfo.instance.BigBallBodyData[m_Index].damageindex;
        m_BigBallBody._Cost = GameResInfo.instance.BigBallBodyData[m_Index].cost;
        m_BigBallBody._CostIndex = GameResInfo.instance.BigBallBodyData[m_Index].costindex;

        m_BigBallBody.UpdateBigBallInfo();
        GameMain.worldRoot._CurrentBigBallList[m_Index] = m_BigBallBody;

        userdata.currentBigBallDamage[m_Index] = m_BigBallBody._Damage;
        userdata.currentBigBallDamageIndex[m_Index] = m_BigBallBody._DamageIndex;
        userdata.currentBigBallCost[m_Index] = m_BigBallBody._Cost;
        userdata.currentBigBallCostIndex[m_Index] = m_BigBallBody._CostIndex;

        userdata.unlockBigBall[m_Index] = false;
        uimain.GetBigBallPanel().UpdatePrestigeItemComponent(m_Index);
        userdata.SaveAsync();
        gameObject.SetActive(false);
    }
}
