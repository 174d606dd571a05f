/*
 * Confirmation dialog that resets one big-ball slot, chosen by m_Index. Start caches the user data
 * and UI singletons and wires the two buttons. OnEnable refreshes the localized text and fonts
 * each time the panel is shown. Confirming runs Perstige: it starts a new game through the
 * big-ball panel and spawns a fresh big-ball body from that slot's resource row. It then stores
 * the body in the world root list and copies its damage and cost values into user data, saves and
 * hides. Cancelling only hides the panel.
 */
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
        // Steps run in this order: start the new game, spawn the new body and write its stats,
        // then clear the slot flag, refresh its item and save.
        uimain.GetBigBallPanel().CreateNewGame();
        // Only slot 0 sends this message through the ads class.
        if (m_Index == 0)
        {
            UnityADSClass.m_Instance.ToAndroidMessage("{\"type\":\"level_zs\"}");
        }
        BigBallBody bigBallBody = Instantiate(GameMain.instance._BigBallBody, Vector3.zero, Quaternion.identity);
        bigBallBody.transform.parent = GameMain.worldRoot._BigBallList.transform;
        // The sprite key is built from the index, so index 2 looks up "BigRocket_2".
        bigBallBody._Sprite.sprite = GameController.instance.GetBall_Prestige_Sprite("BigRocket_" + m_Index);
        bigBallBody._BallID = m_Index;
        bigBallBody._Damage = GameResInfo.instance.BigBallBodyData[m_Index].damage;
        bigBallBody._DamageIndex = GameResInfo.instance.BigBallBodyData[m_Index].damageindex;
        bigBallBody._Cost = GameResInfo.instance.BigBallBodyData[m_Index].cost;
        bigBallBody._CostIndex = GameResInfo.instance.BigBallBodyData[m_Index].costindex;

        bigBallBody.UpdateBigBallInfo();
        // Replaces the slot's entry, so later lookups by index reach this new body.
        GameMain.worldRoot._CurrentBigBallList[m_Index] = bigBallBody;

        // User data takes the body's starting stats so the reset values persist through SaveAsync.
        userdata.currentBigBallDamage[m_Index] = bigBallBody._Damage;
        userdata.currentBigBallDamageIndex[m_Index] = bigBallBody._DamageIndex;
        userdata.currentBigBallCost[m_Index] = bigBallBody._Cost;
        userdata.currentBigBallCostIndex[m_Index] = bigBallBody._CostIndex;

        userdata.unlockBigBall[m_Index] = false;
        uimain.GetBigBallPanel().UpdatePrestigeItemComponent(m_Index);
        userdata.SaveAsync();
        gameObject.SetActive(false);
    }
}
