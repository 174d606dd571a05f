/*
 * Runs an offline-earnings reward mask with two sub-panels: a gold panel whose amount counts up
 * from zero on a timer, and a diamonds panel that flies coins to the top gold counter. Enabling
 * the object opens the gold panel, reapplies language text and fonts, and restarts a count-up of
 * 3. It also locks the collect button until the count finishes. Update lerps the shown amount by
 * the TimeCounter's completion. When the target is reached it unlocks collecting and, in shop
 * mode, queues a one-second delayed action that credits the shop gold and hides the mask. The
 * collect and double buttons go through UnityADSClass ad calls before any reward is paid.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBasic;

public class UICollectMaskPanel : MonoBehaviour
{

    [Header("GoldCollectPanel")]
    //金币领取
    public GameObject m_GoldCollectPanel;
    public Text _WelcomeText;
    public Text _GoldText;
    //一键领取
    public Button _CollectButton;
    public Button _DoubleGoldButton;
    //Text
    public Text _CollectButText;
    public Text _DoubleButText;
    //数值保存
    float _currentChangeGold;
    
    //奖励动态飙升模式
    public bool m_Receive;
    /// <summary>
    /// Shop mode replaces the welcome line with a duration tip and counts up to m_ShopGold instead
    /// of the stored offline total. m_ShopIndex picks the tip and must be 0 to 3.
    /// </summary>
    public int m_ShopIndex;
    public bool m_IsShop = false;
    /// <summary>
    /// Gold is always handled as a value plus an index, passed together to GetCompanyStr and
    /// MathfExpand.ADD.
    /// </summary>
    public float m_ShopGold;
    public int m_ShopGoldIndex;
    /// <summary>
    /// While true, Update keeps advancing the timer but stops rewriting the amount text.
    /// </summary>
    bool m_CloseDelay;
    /// <summary>
    /// Delayed action ticked from Update. OnEnable clears it so a pending shop credit from an
    /// earlier showing does not fire again.
    /// </summary>
    TimedAction m_TimedAct;

    [Header("DiamondsPanel")]
    //钻石领取
    public GameObject m_DiamondsPanel;
    public Text m_D_WelcomeText;
    public Text m_D_DiamondsText;
    public Image m_D_DiamondsImage;
    public Button m_D_CollectButton;
    public Text m_D_CollectButText;

    /// <summary>
    /// Filled by SaveGameGoldLerpData and read later by CollectGameGold.
    /// </summary>
    private int m_SaveGameGold;
    private int m_LerpGameGold;
    private int m_AddGameGold;

    /// <summary>
    /// These duration tokens go into every language's sentence unchanged.
    /// </summary>
    string[] m_ShopTipsTextEn = { "4Hour", "24Hour", "7Day", "14Day" };
    /// <summary>
    /// Wraps the duration token in a prefix and a trailing colon line for the current language. Any
    /// language without a case gets "Null".
    /// </summary>
    string GetShopTipsText(int index)
    {
        switch (GameMain.instance._CurrentGameLanguage)
        {
            case GameLanguage.Cn:
                return "经过 " + m_ShopTipsTextEn[index] + " \n您获得了:";
            case GameLanguage.En:
                return "After " + m_ShopTipsTextEn[index] + " \nyou have earned:";
            case GameLanguage.Hk:
                return "經過 " + m_ShopTipsTextEn[index] + " \n您獲得了:";
            case GameLanguage.Jp:
                return "後に " + m_ShopTipsTextEn[index] + " \nあなたが得る:";
            case GameLanguage.Kr:
                return "이후 " + m_ShopTipsTextEn[index] + " \n너는 얻는다:";
            case GameLanguage.FR:
                return "Après " + m_ShopTipsTextEn[index] + " \nvous recevez:";
            case GameLanguage.GE:
                return "Nach " + m_ShopTipsTextEn[index] + " \ndu kriegst:";
            case GameLanguage.rs:
                return "через " + m_ShopTipsTextEn[index] + " \nты получаешь:";


        }
        return "Null";
    }


    /// <summary>
    /// Drives the count-up. The code sets its target to 0 to park it between count-ups.
    /// </summary>
    TimeCounter time = new TimeCounter();
    void Awake()
    {
        time.SetTarget(0);
        time.Start();
    }

    void Start()
    {
        //一键领取
        _CollectButton.onClick.AddListener(() =>
        { CollectOnClick(); });

        _DoubleGoldButton.onClick.AddListener(() =>
        { DoubleCollectOnClick(); });
    }

    public void CollectGameGold()
    {
        // The coin effect count is capped at 20. For example, 35 gold plays 20 effects and 7 gold
        // plays 7.
        GameMain.worldRoot.StartDiamondsEffect(m_AddGameGold <= 20 ? m_AddGameGold : 20, Vector2.zero, GameMain.uiMain.m_TopGameGold.transform.position);
        // Animates the top counter from the saved value to the lerp value with a duration argument
        // of 2, then hides only the diamonds sub-panel.
        GameMain.uiMain.LerpUpGameGold(m_SaveGameGold, m_LerpGameGold, 2);
        m_DiamondsPanel.SetActive(false);
    }

    public void UpdateMaskLanguage()
    {
        // Shop mode shows the duration tip instead of the welcome text.
        if (m_IsShop)
        {
            _WelcomeText.text = GetShopTipsText(m_ShopIndex);
        }
        else
        {

            _WelcomeText.text = GameMain.instance.GetGameLanguageText("Welcome");
        }

        _WelcomeText.font = GameMain.uiMain.ChangeFont();



        _CollectButText.font = GameMain.uiMain.ChangeFont();
        _DoubleButText.font = GameMain.uiMain.ChangeFont();

        _CollectButText.text = GameMain.instance.GetGameLanguageText("Collect");
        _DoubleButText.text = GameMain.instance.GetGameLanguageText("Free");

        m_D_WelcomeText.text = GameMain.instance.GetGameLanguageText("YouGet");

        m_D_WelcomeText.font = GameMain.uiMain.ChangeFont();
        m_D_CollectButText.text = GameMain.instance.GetGameLanguageText("Collect");
        m_D_CollectButText.font = GameMain.uiMain.ChangeFont();
    }

    /// <summary>
    /// Order matters here. OpenPanel(1) makes sure the root and gold panel are active, and
    /// ReSetTimer starts the count-up that Update reads.
    /// </summary>
    void OnEnable()
    {
        OpenPanel(1);
        UpdateMaskLanguage();
        ReSetTimer();
        m_TimedAct = null;
        // Both buttons are hidden in shop mode because Update credits the gold and closes the mask
        // by itself.
        _CollectButton.gameObject.SetActive(!m_IsShop);
        _DoubleGoldButton.gameObject.SetActive(!m_IsShop);

        // Ad availability is sampled once when the panel opens, not each frame.
        _DoubleGoldButton.interactable = UnityADSClass.m_Instance.m_HasVideoADS;

        // Collect stays locked until Update sees the count-up finish.
        ButtonInteractable(false);

        GameController.instance.GADesignEvent("offline_reward_12.27", -1);
    }

    /// <summary>
    /// Stores the numbers for a later CollectGameGold call. The "0" format shows the added amount
    /// without decimals.
    /// </summary>
    public void SaveGameGoldLerpData(int saveGameGold, int lerpGameGold, int addGameGold)
    {
        m_SaveGameGold = saveGameGold;
        m_LerpGameGold = lerpGameGold;
        m_AddGameGold = addGameGold;
        m_D_DiamondsText.text = addGameGold.ToString("0");
    }

    /// <summary>
    /// Index 1 also activates the root object. Index 2 only activates the diamonds panel, so the
    /// root must already be active. Any other index does nothing.
    /// </summary>
    public void OpenPanel(int index = 1)
    {
        if (index == 1)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            m_GoldCollectPanel.SetActive(true);
        }
        else if (index == 2)
        {
            m_DiamondsPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Restarts the count-up from zero with a target of 3.
    /// </summary>
    public void ReSetTimer()
    {
        _currentChangeGold = 0;
        time.SetTarget(3f);
        time.Start();
    }

    public void SetTimerTarGet(float time)
    {
        this.time.SetTarget(time);
        this.time.Start();
    }

    void Update()
    {
        //事件延迟
        if (m_TimedAct != null)
        {
            m_TimedAct.Update();
        }
        //收获数字增长
        if (time.HasTarget() && !time.ReachTarget())
        {
            time.Update();

            if (!m_CloseDelay)
            {
                if (m_IsShop)
                {
                    _GoldText.text = GameMain.instance.GetCompanyStr(Mathf.Lerp(0, m_ShopGold, time.Completion), m_ShopGoldIndex);
                }
                else
                {
                    // Non-shop mode counts toward the stored offline total in UserData.
                    _currentChangeGold = Mathf.Lerp(0, UserData.instance._TotalDamage, time.Completion);
                    _GoldText.text = GameMain.instance.GetCompanyStr(_currentChangeGold, UserData.instance._TotalDamageIndex);
                }
            }
        }
        // End of count-up. Resetting the target to 0 at the end of this block keeps it from
        // repeating on the following frames.
        if (time.HasTarget() && time.ReachTarget())
        {
            if (m_IsShop)
            {
                // After a delay of 1, the counter animation is started from the old gold before
                // the addition. MathfExpand.ADDIndex must be read right after ADD, because that is
                // where the new index is left.
                m_TimedAct = new TimedAction(() =>
                {
                    GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, m_ShopGold, m_ShopGoldIndex);
                    UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, m_ShopGold, m_ShopGoldIndex);
                    UserData.instance.goldIndex = MathfExpand.ADDIndex;
                    gameObject.SetActive(false);
                }, 1f);
                m_TimedAct.Start();
            }
            ButtonInteractable(true);
            SetTimerTarGet(0);
        }
    }






    /// <summary>
    /// Parks the timer so the count-up stops where it is. Players below level 11 with no prestige
    /// skip the interstitial. Otherwise both the ad-shown and no-ad callbacks make the same
    /// OfflineCollect call.
    /// </summary>
    public void CollectOnClick()
    {
        SetTimerTarGet(0);
        GameController.instance.GADesignEvent("click_offline_collect_behave", -1);
        if (UserData.instance.level < 11 && UserData.instance.GetPrestigeCount() < 1)
        {
            UnityADSClass.m_Instance.OfflineCollect(1, 1);
        }
        else
        {
            UnityADSClass.m_Instance.NewShowInteritals(() =>
            {
                UnityADSClass.m_Instance.OfflineCollect(1, 1);
                GameController.instance.GADesignEvent("click_offline_collect_12.27 : ADSType-1", -1);
            }, () =>
            {
                UnityADSClass.m_Instance.OfflineCollect(1, 1);
                GameController.instance.GADesignEvent("click_offline_collect_12.27 : ADSType-NoAD", -1);
            });
        }
    }




    /// <summary>
    /// Credits the offline total times doubel, then zeroes the total so it cannot be paid twice. It
    /// also marks user data for saving, refreshes both ball panels and hides the mask. The counter
    /// animation takes the old gold, so it has to run before gold is overwritten.
    /// </summary>
    void COLLECTADS(int doubel = 1)
    {
        GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage * doubel, UserData.instance._TotalDamageIndex);
        UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage * doubel, UserData.instance._TotalDamageIndex);
        UserData.instance.goldIndex = MathfExpand.ADDIndex;

        UserData.instance._TotalDamage = 0;
        UserData.instance._TotalDamageIndex = 0;
        GameMain.instance._CanSaveUserData = true;
        GameMain.uiMain.GetBallPanel().NewUpdateBallItemInfo();
        GameMain.uiMain.GetBigBallPanel().NewUpdateBigBallItemInfo();

        gameObject.SetActive(false);
    }






    /// <summary>
    /// The callback captures the local ADSType variable, not its value. A callback that runs after
    /// ShowVedioOrInteritals returns reports the ad type it returned.
    /// </summary>
    void DoubleCollectOnClick()
    {
        GameController.instance.GADesignEvent("click_offline_collectDouble_behave", -1);

        int ADSType = 0;
        ADSType = UnityADSClass.m_Instance.ShowVedioOrInteritals(() =>
        {
            DoubleCallBack(ADSType);
        }, null, () =>
        {
            GameController.instance.GADesignEvent("click_offline_collectDouble_12.27 : ADSType-NoAD", -1);
        });
    }

    /// <summary>
    /// Opens the five-collect mask showing twice the offline total. Its first callback collects
    /// with GetOfflineGold(2) after an interstitial, and its second goes through a video or
    /// interstitial to OfflineCollectFive. Each callback hides the five-collect mask. This mask is
    /// hidden at once and the ad-playing flag is cleared.
    /// </summary>
    void DoubleCallBack(int adstype)
    {
        GameController.instance.GADesignEvent("click_offline_collectDouble_12.27 : ADSType-" + adstype, -1);


        GameMain.uiMain.m_FiveCollectMask.StartFiveCollectMask(UserData.instance._TotalDamage * 2, UserData.instance._TotalDamageIndex, () =>
        {
            GameController.instance.GADesignEvent("X5_click_collect_behave", -1);
            UnityADSClass.m_Instance.NewShowInteritals(() =>
            {
                UnityADSClass.m_Instance.GetOfflineGold(2);
                GameController.instance.GADesignEvent("X5_click_collect : ADSType-1", -1);
            }, () =>
            {
                UnityADSClass.m_Instance.GetOfflineGold(2);
                GameController.instance.GADesignEvent("X5_click_collect : ADSType-NoAD", -1);
            });
            GameMain.uiMain.m_FiveCollectMask.gameObject.SetActive(false);
        }, () =>
        {
            GameController.instance.GADesignEvent("X5_click_X5_behave", -1);
            int ADSType = 0;
            ADSType = UnityADSClass.m_Instance.ShowVedioOrInteritals(() =>
            {
                GameController.instance.GADesignEvent("X5_click_X5 : ADSType-" + ADSType, -1);
                UnityADSClass.m_Instance.OfflineCollectFive();
            }, null, () =>
            {
                GameController.instance.GADesignEvent("X5_click_X5 : ADSType-NoAD", -1);
                UnityADSClass.m_Instance.OfflineCollectFive();
            });
            GameMain.uiMain.m_FiveCollectMask.gameObject.SetActive(false);

        }, 2, true);
        GameMain.uiMain._CollectMask.gameObject.SetActive(false);
        UnityADSClass.m_Instance.m_ADSPlaying = false;
    }


    /// <summary>
    /// Only the plain collect button is toggled; the double button follows ad availability set in
    /// OnEnable.
    /// </summary>
    public void ButtonInteractable(bool on)
    {
        _CollectButton.interactable = on;
    }
}
