/*
 * Drives the main game screen's HUD. Awake registers this object as GameMain.uiMain, wires the
 * buttons and shifts the layout for some resolution types. Start builds the five bottom panels
 * from a prefab, fills the top panel and starts the tutorial guide when it is enabled. Update runs
 * three TimeCounter animations: the assets text counting toward userdata.gold after a collect, the
 * game-gold count set by LerpUpGameGold, and the collect button easing back to normal scale after
 * a press. A collect goes through GetCurrentGold, which starts the gold effect and the count
 * animation, saves the collected gold, then refreshes the top panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using GameBasic;

public class UIMain : MonoBehaviour {

    [Header("Font")]
    public Font m_SimplifiedFont;
    public Font m_TraditionalFont;
    public Font m_CurrencyFont;
    
    [Header("EUAgreement")]
    public GameObject EUAgreement;
    
    [Header("Developer Mode")]
    public bool m_DeveloperMode;
    public RectTransform m_DeveloperModePanel;
    public Button m_TimeScaleButton;
    public Button m_AddGoldButton;
    public Button m_AddLevelButton;
    public Text m_FPSPanle;

    [Header("Tips & Mask")]
    public TipsManager m_Tips;
    public GameObject m_TopMask;
    public GameObject m_BottomMask;

    [Header("TopPanel")]
    public RectTransform _TopPanelRect;
    public GameObject m_TopGameGold;
    public Text m_TopGameGoldText;
    public Text _AssetsText;
    public Image _AssetsImage;
    public Text _GoldTipsText;

    public Text _LevelText;
    public Slider _LevelSlider;
    public Button _CollectButton;
    public Text _CollectButText;

    [Header("BottomPanel")]
    public RectTransform _BottomPanelBody;
    public UIBottomToggle _BottomToggle;
    public GameObject _BottomContent;

    public GameObject _GameGoldPanel;
    public Text _GameGoldText;

    [Header("MultipleText")]
    public GameObject m_MultiplePanel;
    public Text m_MultipleText;
    public Text m_MultipleATK;

    [Header("CenterPanel")]
    public RectTransform _CenterPanelBody;
    public Transform _ScreenCenter;

    [Header("EvaluatePanel")]
    public GameObject _EvaluatePanel;

    [Header("CollectMask")]
    public UICollectMaskPanel _CollectMask;

    [Header("FiveCollectMask")]
    public UIFiveCollectMask m_FiveCollectMask;

    [Header("Folat Reward")]
    public FloatReward m_FloatReward;

    [Header("RamdomRewardPanel")]
    public UIRamdomRewardPanel m_RewardPanel;

    [Header("AddGoldPanel")]
    public RectTransform m_AddGoldPanelRect;
    public AddGoldPanel m_AddGoldPanel;

    [Header("PerstigeTipsPanel")]
    public UIPerstigeTipsPanel _PerstigeTipsPanel;

    [Header("Prefabs")]
    public GameObject _BottomPanelPrefab;

    [Header("Screen Point")]
    public Transform pointDL;
    public Transform pointDR;
    public Transform pointUL;
    public Transform pointUR;

    /// <summary>
    /// Filled by InitBottomPanel in BOTTOM_PANEL_NAME order. The fixed indexes used by
    /// GetBoostersPanel (0), GetBallPanel (1), GetShopPanel (3) and GetSettingPanel (4) depend on
    /// that order.
    /// </summary>
    public List<UIBottomPanel> _BottomPanels=new List<UIBottomPanel>();

    /// <summary>
    /// A name's position becomes both the panel's _ID and its index in _BottomPanels, so reordering
    /// entries changes which panel every Get*Panel accessor returns.
    /// </summary>
    public static string[] BOTTOM_PANEL_NAME = new string[] {
        "GainPanel",
        "BallPanel",
        "PrestigePanel",
        "ShopPanel",
        "SettingPanel"
    };

    /// <summary>
    /// LerpChangeGold sets this timer's duration, and Update uses its Completion to animate the
    /// assets text.
    /// </summary>
    TimeCounter timer = new TimeCounter();
    /// <summary>
    /// LerpUpGameGold sets this timer, and Update uses it to animate m_TopGameGoldText from
    /// m_CurrentGameGold to m_TargetGameGold.
    /// </summary>
    TimeCounter m_GameGoldTimer = new TimeCounter();
    /// <summary>
    /// EventTirggerPointUp sets this timer, and Update uses it to shrink the collect button back to
    /// scale one.
    /// </summary>
    TimeCounter m_ButEffectTimer = new TimeCounter();

    UserData userdata;

    int m_CurrentGameGold;
    int m_TargetGameGold;

    /// <summary>
    /// m_CurrentGold is the start value of the assets-text lerp, and the end is read from
    /// userdata.gold each frame. m_AddGold and m_AddGoldIndex form the "+amount" shown in
    /// _GoldTipsText.
    /// </summary>
    float currentChangeGold;
    float m_CurrentGold;
    float m_AddGold;
    int m_CurrentGoldIndex;
    int m_AddGoldIndex;

    public Sprite m_FreeDStartImage;
    public Sprite m_FreerChangeImage;

    [Header("Prestige Tips")]
    public int m_BottomToggleIndex = 1;
    public Transform m_PrestigeItem;
    public Transform m_PrestigePoint;
    public GameObject m_PrestigeTipsRed;

    public Transform m_GainToggle;
    public Transform m_GainBuffPoint;
    
    /// <summary>
    /// Level each prestige hint needs, indexed by userdata.m_PrestigeTipsIndex. For example, index
    /// 2 requires level 75.
    /// </summary>
    int[] m_PrestigeTipsLevels = {
        30,
        50,
        75,
        100,
        150
    };

    [Header("Guide")]
    public UIGuide m_UIGuide;
    public GameObject m_GainTipsRed;
    public List<UIBottomPanelItem> m_BoostersItemList = new List<UIBottomPanelItem>();
    [Header("FreeButton")]
    public UIBottomPanelItem m_BallFreeItem;
    public UIBottomPanelItem m_BigBallFreeItem;

    [Header("Loading Mask")]
    public UIADSLoadingMask m_ADSLoadingMask;

    [Space(20)]
    [Header("SubscriptionPanel")]
    public Button m_SubscriptionOpenButton;
    public UISubscriptionPanel m_SubscriptionPanel;
    public bool m_Evalue = true;

    [Space(20)]
    [Header("UITurntable")]
    public Button m_OpenTurntableButton;
    public Rigidbody2D m_OpenTurntableButtonRigd;
    public UIDashboard m_TurntablePanel;
    public GameObject m_OpenTurntableTimeBackGroup;
    public GameObject m_OpenTurntableLight;
    public Text m_OpenTurntableButton_Text;

    [Space(20)]
    [Header("UISupplyTank")]
    public UISupplyTank m_UISupplyTank;
    public GameObject m_SupplyTipsRed;

    [Space(20)]
    [Header("RandomBonus")]
    public RandomBonus m_RandomBonus;

    [Space(20)]
    [Header("UINoADSPanel")]
    public UINoADSPanel m_NoADSPanel;

    [Space(20)]
    [Header("UIDashboard")]
    public UIDashboard m_Dashboard;
    public Text m_DashboardPowerText;
    public Animation m_DashboardBreathingEffect;
    public Animation m_DashboardHaloEffect;

    [Space(20)]
    [Header("FreeUnlockItem")]
    public UIBottomPanelItem m_FreeUnlockBallItem;
    public UIBottomPanelItem m_FreeUnlockBigBallItem;

    private void Awake() {
        // Registered before anything else, so other scripts can reach this HUD through
        // GameMain.uiMain from their own Start.
        GameMain.uiMain = this;

        userdata = UserData.instance;

        m_TimeScaleButton.onClick.AddListener(GameMain.instance.AddTimeScale);
        m_AddGoldButton.onClick.AddListener(() => {
            // The new gold index is read from MathfExpand.ADDIndex after the ADD call, so these
            // two lines must stay in this order.
            userdata.gold = MathfExpand.ADD(userdata.gold, userdata.goldIndex, 500f, userdata.goldIndex);
            userdata.goldIndex = MathfExpand.ADDIndex;
        });

        // Adds 10 levels, then refreshes the big-ball items so their info matches the new level.
        m_AddLevelButton.onClick.AddListener(() => {
            userdata.level += 10;
            GetBigBallPanel().NewUpdateBigBallItemInfo();
        });

        // If _BottomContent is neither assigned nor found at this path, InitBottomPanel creates no
        // panels.
        if (_BottomContent == null) {
            Transform content = transform.Find("BottomPanel/Content");
            if (content != null) _BottomContent = content.gameObject;
        }

        if (_BottomPanelPrefab == null) {
            _BottomPanelPrefab = Resources.Load<GameObject>("Prefabs/UI/BottomPanel");
        }

        // Does nothing while there is no gold to collect. Below level 11 with no prestige, it
        // collects once without an ad. Otherwise a video ad is shown: the first callback collects
        // double (2), and the other two callbacks collect single (1).
        _CollectButton.onClick.AddListener(() => {
            if(GameMain.instance._CurrentGold == 0) return;
            if(userdata.level<11&&userdata.GetPrestigeCount()<1) {
                GetCurrentGold(1);
                return;
            }
            GameController.instance.GADesignEvent("click_main_collectGold_behave",-1);
            GameController.instance.m_ADSClass.NewShowVideoADS(() => {
                GameController.instance.GADesignEvent("click_main_collectGold_collect : ADSType-2",-1);
                GetCurrentGold(2);
            }, () => {
                GetCurrentGold(1);
            }, () => {
                GameController.instance.GADesignEvent("click_main_collectGold_collect : ADSType-NoAD",-1);
                GetCurrentGold(1);
            }, 0);
        });

        m_SubscriptionOpenButton.onClick.AddListener(() => {
            m_SubscriptionPanel.gameObject.SetActive(true);
            UnityADSClass.m_Instance.CloseBanner();
            GameController.instance.GADesignEvent("click_subscription_icon : " + GameMain.instance.GetLevelInterval(userdata.level), userdata.gameTime);
        });

        // The turntable button is visible only while userdata.TurntableDelay is positive.
        if(userdata.TurntableDelay > 0) {
            m_OpenTurntableButtonRigd.gameObject.SetActive(true);
        }
        else {
            m_OpenTurntableButtonRigd.gameObject.SetActive(false);
        }
        m_OpenTurntableButton.onClick.AddListener(() => {
            m_Dashboard.Open();
        });

        // Each timer gets a zero target here. LerpChangeGold, LerpUpGameGold and
        // EventTirggerPointUp later give them real durations.
        timer.target=0;
        timer.Start();

        m_GameGoldTimer.SetTarget(0);
        m_GameGoldTimer.Start();

        m_ButEffectTimer.SetTarget(0);
        m_ButEffectTimer.Start();

        m_FPSPanle.gameObject.SetActive(GameController.instance.m_ShowFPS);

        // For these three resolution types: the top panel moves down 50 and grows 100, the
        // add-gold panel moves down 100, the center panel moves down 25 and shrinks 150, and the
        // bottom panel moves up 25 and grows 50.
        if (GameMain.instance.m_ResLvingPowerType == ResolvingPowerType.Normal ||
            GameMain.instance.m_ResLvingPowerType == ResolvingPowerType.GooglePixel||
            GameMain.instance.m_ResLvingPowerType == ResolvingPowerType.AndroidAllScreen
            ) {
                
            _TopPanelRect.anchoredPosition = new Vector2(_TopPanelRect.anchoredPosition.x,_TopPanelRect.anchoredPosition.y-50);
            _TopPanelRect.sizeDelta = new Vector2(_TopPanelRect.sizeDelta.x,_TopPanelRect.sizeDelta.y+100);

            m_AddGoldPanelRect.anchoredPosition = new Vector2(m_AddGoldPanelRect.anchoredPosition.x,m_AddGoldPanelRect.anchoredPosition.y-100);
            
            _CenterPanelBody.anchoredPosition = new Vector2(_CenterPanelBody.anchoredPosition.x,_CenterPanelBody.anchoredPosition.y-25);
            _CenterPanelBody.sizeDelta = new Vector2(_CenterPanelBody.sizeDelta.x,_CenterPanelBody.sizeDelta.y-150);
    
            _BottomPanelBody.anchoredPosition = new Vector2(_BottomPanelBody.anchoredPosition.x,_BottomPanelBody.anchoredPosition.y+25);
            _BottomPanelBody.sizeDelta = new Vector2(_BottomPanelBody.sizeDelta.x,_BottomPanelBody.sizeDelta.y+50);
        }

        UpdateMultiplePanel();
        m_MultipleATK.font = ChangeFont();
    }

    void Start() {
        // InitBottomPanel must run before anything calls the Get*Panel accessors, including the
        // guide callbacks set below.
        UpdateGameGold();

        InitBottomPanel();

        m_SubscriptionPanel.InitPanel();

        _AssetsText.text=GameMain.instance.GetCompanyStr(userdata.gold,userdata.goldIndex);

        _LevelText.text=userdata.level+" Level";

        _CollectButText.font = ChangeFont();
        _CollectButText.text=GameMain.instance.GetGameLanguageText("Collect")+"\n"+GameMain.instance.GetCompanyStr(GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex);
        
        // The slider shows hit damage as a fraction of the square's total HP, with the damage
        // brought in through MathfExpand.CompareMax against the HP index. If either value is zero,
        // the slider is left unchanged.
        if(userdata._CurrentHitDamage!=0 && userdata._SquareTotalHP!=0) {
            _LevelSlider.value=MathfExpand.CompareMax(userdata._CurrentHitDamage,userdata._CurrentHitDamageIndex,userdata._SquareTotalHPIndex)/userdata._SquareTotalHP;
        }

        // Tutorial path. The top and bottom masks appear only while adoptTipsIndex is below 2, and
        // the guide is created on the main canvas with one callback per step.
        if(userdata.adoptTips) {
            if(userdata.adoptTipsIndex < 2) {
                m_TopMask.SetActive(true);
                m_BottomMask.SetActive(true);
            }
            UIGuide guide = Instantiate(m_UIGuide, GameController.instance.m_MainCanvas.transform);
            guide.m_Tips = m_Tips;
            guide.m_CollectAct = () => {
                UnityADSClass.m_Instance.CollectADSReward(1, 1, false);
            };
            guide.m_LevelUpAct = () => {
                GetBallPanel().BallOnClick(1);
                m_TopMask.SetActive(false);
                m_BottomMask.SetActive(false);
            };
            guide.m_GainAct = () => {
                // Turning on the first toggle opens the boosters tab, and its content position is
                // then reset.
                _BottomToggle.m_ToogleList[0].isOn = true;
                GetBoostersPanel().ReSetContentPos();
            };
            guide.m_BuffAct = () => {
                // The buff step adds the duration from GainInfo[3] to PowerDoubleTime and sets a
                // temporary x2 multiplier, which UpdateMultiplePanel includes in the displayed
                // total.
                userdata.PowerDoubleTime += GameResInfo.instance.GainInfo[3].value;
                userdata.temporaryMultiple = 2;
            };
        }
    }

    /// <summary>
    /// Returns once every hint index has passed unlockBigBall. If the current big ball is unlocked
    /// and the level has reached its threshold, hint 0 shows a pointing tip at m_PrestigeItem
    /// unless the big-ball tab is open, and later hints show the red dot. Below the threshold the
    /// red dot is hidden. Example: at index 1, level 50 shows the dot and level 40 hides it.
    /// </summary>
    public void CheckmPrestigeTips() {
        if(userdata.m_PrestigeTipsIndex>=userdata.unlockBigBall.Count) {
            return;
        }
        if(userdata.unlockBigBall[userdata.m_PrestigeTipsIndex]) {
            if(userdata.level>=m_PrestigeTipsLevels[userdata.m_PrestigeTipsIndex]) {
                if(userdata.m_PrestigeTipsIndex == 0) {
                    if(m_BottomToggleIndex != (int)BottomTogglerType.BigBall) {
                        m_Tips.StartTips(m_PrestigeItem.position, 0);
                    }
                }else {
                    if(!m_PrestigeTipsRed.activeSelf) {
                        m_PrestigeTipsRed.gameObject.SetActive(true);
                    }
                }
            }else {
                if(m_PrestigeTipsRed.activeSelf) {
                    m_PrestigeTipsRed.SetActive(false);
                }
            }
        }
    }

	void Update () {
        // While the first prestige hint is pending outside the tutorial, with the big-ball tab
        // open, level 30 or more and no prestige yet, the tip is re-aimed every frame at the first
        // big-ball item's button.
        if(!userdata.adoptTips && userdata.m_PrestigeTipsIndex == 0 && m_BottomToggleIndex == (int)BottomTogglerType.BigBall && userdata.level >= 30 && userdata.GetPrestigeCount() < 1) {
            m_Tips.JustSetTarget(GetBigBallPanel().m_ItemList[0].m_ItemButton.transform.position);
        } 

        if(timer.HasTarget()&&!timer.ReachTarget())
        {
            timer.Update();

            // During the count animation the collect button is disabled and the "+amount" tip is
            // shown. Both are set only on the first frame.
            if(_CollectButton.interactable)
            {
                _CollectButton.interactable=false;
                _GoldTipsText.gameObject.SetActive(true);
                _GoldTipsText.text="+"+GameMain.instance.GetCompanyStr(m_AddGold,m_AddGoldIndex);
            }
            
            // Lerp from the start value to the live userdata.gold. Example: from 100 to 400 with
            // Completion 0.5, the text shows 250, formatted with the current goldIndex.
            currentChangeGold = Mathf.Lerp(m_CurrentGold, userdata.gold, timer.Completion);
            
            _AssetsText.text=GameMain.instance.GetCompanyStr(currentChangeGold,userdata.goldIndex);
        }
        // After the timer reaches its target, the button is re-enabled and the tip hidden. The
        // interactable check keeps this from repeating every frame.
        if(timer.HasTarget()&&timer.ReachTarget()&&!_CollectButton.interactable)
        {
            _CollectButton.interactable=true;
            _GoldTipsText.gameObject.SetActive(false);
        }


        if(m_GameGoldTimer.HasTarget() && !m_GameGoldTimer.ReachTarget()) {
            m_GameGoldTimer.Update();
            // The "0" format drops the fraction, so the count shows whole numbers.
            m_TopGameGoldText.text = Mathf.Lerp(m_CurrentGameGold, m_TargetGameGold, m_GameGoldTimer.Completion).ToString("0");
        }


        if(m_ButEffectTimer.HasTarget() && !m_ButEffectTimer.ReachTarget()) {
            m_ButEffectTimer.Update();
            // The factor is the timer's Completion applied to the current scale, so the 1.1 press
            // scale reaches exactly one when Completion hits 1.
            _CollectButton.transform.localScale = Vector3.Lerp(_CollectButton.transform.localScale, Vector3.one, m_ButEffectTimer.Completion);
        }
    }
    
    void InitBottomPanel()
    {
        if(_BottomContent!=null)
        {
            // Cleared first so the list ends up with exactly one panel per name.
            _BottomPanels.Clear();
            for(int i=0;i<BOTTOM_PANEL_NAME.Length;i++)
            {
                UIBottomPanel bottomPanel=Instantiate(_BottomPanelPrefab,_BottomContent.transform).GetComponent<UIBottomPanel>();
                bottomPanel.name=BOTTOM_PANEL_NAME[i];
                bottomPanel._ID=i;
                _BottomPanels.Add(bottomPanel);
            }
        }
    }

    public UIBottomPanel GetBottomPanel(int index)
    {
        // Clamps the index into 0..4. For example, -3 becomes 0 and 7 becomes 4.
        index=index>=0?(index <= 4 ? index : 4) : 0;
        return _BottomPanels[index];
    }

    public UIBottomPanel GetBoostersPanel()
    {
        // This accessor and GetBallPanel return null while the list is empty.
        if(_BottomPanels.Count==0) return null;
        return _BottomPanels[0];
    }

    public UIBottomPanel GetBallPanel()
    {
        if(_BottomPanels.Count==0) return null;
        return _BottomPanels[1];
    }

    public UIBottomPanel GetBigBallPanel()
    {
        return _BottomPanels[(int)BottomTogglerType.BigBall];
    }

    public UIBottomPanel GetShopPanel()
    {
        return _BottomPanels[3];
    }

    public UIBottomPanel GetSettingPanel()
    {
        return _BottomPanels[4];
    }

    /// <summary>
    /// Records the opened tab and repeats the prestige hint check. Hint 0 points at m_PrestigePoint
    /// when the big-ball tab is opened and at m_PrestigeItem otherwise. After that, only the panel
    /// whose index matches stays active.
    /// </summary>
    public void OpenBottomPanel(int index) {
        m_BottomToggleIndex = index;
        if(userdata.m_PrestigeTipsIndex < userdata.unlockBigBall.Count && userdata.unlockBigBall[userdata.m_PrestigeTipsIndex]) {
            if(userdata.level >= m_PrestigeTipsLevels[userdata.m_PrestigeTipsIndex]) {
                if(userdata.m_PrestigeTipsIndex == 0) {
                    m_Tips.StartTips(index == (int)BottomTogglerType.BigBall ? m_PrestigePoint.position : m_PrestigeItem.position, 0);
                }else {
                    m_PrestigeTipsRed.gameObject.SetActive(true);
                }
            }
        }
        for(int i=0;i<_BottomPanels.Count;i++) {
            if(i==index) _BottomPanels[i].gameObject.SetActive(true);
            else _BottomPanels[i].gameObject.SetActive(false);
        } 
    }

    public void SwitchPerstigeTipsPanel(bool onoff) {
        _PerstigeTipsPanel.gameObject.SetActive(onoff);
    }
    
    public void SwitchCollectMask(bool on, bool isShop = false)
    {
        // The shop flag is set before the mask is activated.
        _CollectMask.m_IsShop = isShop;
        _CollectMask.gameObject.SetActive(on);
    }

    public void UpdateTopPanelInfo()
    {
        _AssetsText.text=GameMain.instance.GetCompanyStr(userdata.gold,userdata.goldIndex);

        _LevelText.text=userdata.level+" Level";

        // Reads the live damage and HP from GameMain.worldRoot rather than from userdata.
        _LevelSlider.value = MathfExpand.CompareMax(GameMain.worldRoot._CurrentHitDamage,GameMain.worldRoot._CurrentHitDamageIndex,GameMain.worldRoot._LifeSquareTotalHPIndex)/GameMain.worldRoot._LifeSquareTotalHP;

        // Copies the collectable amount into userdata so UpdateGameLanguage can rebuild the
        // collect button text later.
        userdata.currentCollect = GameMain.instance._CurrentGold;
        userdata.currentCollectIndex = GameMain.instance._CurrentGoldIndex;

        _CollectButText.text=GameMain.instance.GetGameLanguageText("Collect")+"\n"+GameMain.instance.GetCompanyStr(GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex);
    }

    public void UpdateGameGold()
    {
        m_TopGameGoldText.text = userdata.gameGold.ToString("0");
    }

    /// <summary>
    /// Stores the start and end counts, then restarts the timer with duration t for Update to
    /// animate.
    /// </summary>
    public void LerpUpGameGold(int currentGameGold, int targetGameGold, float t) {
        m_CurrentGameGold = currentGameGold;
        m_TargetGameGold = targetGameGold;

        m_GameGoldTimer.SetTarget(t);
        m_GameGoldTimer.Start();
    }

    public void UpdateLevelSliderInfo()
    {
        _LevelSlider.minValue=0;
        _LevelSlider.maxValue=1;

        _LevelSlider.value=0;
    }

    /// <summary>
    /// The default duration is 1.5. GetCurrentGold passes 3 for a single collect and 4 for a
    /// double.
    /// </summary>
    public void LerpChangeGold(float currentGold, int currentGoldIndex, float addGold, int addGoldIndex, float t = 1.5f) {
        m_CurrentGold = currentGold;
        m_CurrentGoldIndex = currentGoldIndex;
        m_AddGold = addGold;
        m_AddGoldIndex = addGoldIndex;

        timer.SetTarget(t);
        timer.Start();
    }

    public void UpdateGameLanguage()
    {
        for(int i=0;i < _BottomPanels.Count;i++)
        {
            _BottomPanels[i].UpdateGameLanguage();
        }

        _BottomToggle.UpdateGameLanguage();

        UpdateMultiplePanel();
        GameMain._uiAwardTip.ChangeText();
        m_MultipleATK.font = ChangeFont();
        _CollectMask.m_D_WelcomeText.font = ChangeFont();
        _CollectMask._WelcomeText.font = ChangeFont();
        m_SubscriptionPanel.UpdateGameLanguag();
        
        _CollectButText.font = ChangeFont();
        // Uses the amount cached by UpdateTopPanelInfo.
        _CollectButText.text=GameMain.instance.GetGameLanguageText("Collect")+"\n"+GameMain.instance.GetCompanyStr(userdata.currentCollect, userdata.currentCollectIndex);
    }

    public Font ChangeFont() {
        // Returns m_SimplifiedFont when IsCurrencyFont is true and m_TraditionalFont otherwise.
        // m_CurrencyFont is never returned.
        if(userdata.IsCurrencyFont()) {
            return m_SimplifiedFont;
        }
        return m_TraditionalFont;
    }

    public void UpdateMultiplePanel() {
        // The panel is shown when any multiplier is positive or TurntablePower exceeds 1. A summed
        // multiplier below 1 gets 1 added before scaling by TurntablePower. Example: all zero with
        // power 2 gives "x2", while current 2 plus temporary 2 with power 1 gives "x4".
        if(userdata.currentMultiple > 0 || userdata.temporaryMultiple > 0 || userdata.m_SubscriptionMultiple > 0 || userdata.TurntablePower > 1) {
            if(!m_MultiplePanel.activeSelf) {
                m_MultiplePanel.gameObject.SetActive(true);
            }
            if(userdata.currentMultiple + userdata.m_SubscriptionMultiple + userdata.temporaryMultiple < 1) {
                m_MultipleText.text = "x" + ((1+userdata.currentMultiple + userdata.m_SubscriptionMultiple + userdata.temporaryMultiple) * userdata.TurntablePower);
            }else {
                m_MultipleText.text = "x" + ((userdata.currentMultiple + userdata.m_SubscriptionMultiple + userdata.temporaryMultiple) * userdata.TurntablePower);
            }
            m_MultipleATK.text = GameMain.instance.GetGameLanguageText("MultipleText");
        }else {
            m_MultiplePanel.gameObject.SetActive(false);
        }
    }

    public void EventTirggerPointDown() {
        // The button grows to 1.1 on press only while it is interactable. Pointer-up then starts a
        // 0.5 shrink back to one.
        if(_CollectButton.interactable) {
            _CollectButton.transform.localScale = Vector3.one * 1.1f;
        }
    }

    public void EventTirggerPointUp() {
        m_ButEffectTimer.SetTarget(0.5f);
        m_ButEffectTimer.Start();
    }

    public void OpenLoadingMask(UnityAction LoadSuccessCallBack, UnityAction LoadFailureCallBack) {
        m_ADSLoadingMask.gameObject.SetActive(true);
        // Both callbacks are stored before SetDuration is called on the mask.
        m_ADSLoadingMask.m_LoadSuccessCallBack = LoadSuccessCallBack;
        m_ADSLoadingMask.m_LoadFailureCallBack = LoadFailureCallBack;
        m_ADSLoadingMask.SetDuration();
    }

    public void GetCurrentGold(int reward = 1) {
        // reward is 1 for a single collect and 2 for a double. A double opens the add-gold panel,
        // spawns 50 effect objects instead of 20 and counts over 4 instead of 3.
        if(reward > 1) {
            m_AddGoldPanel.OpenAddGoldPanel(GameMain.instance.GetCompanyStr(GameMain.instance._CurrentGold,GameMain.instance._CurrentGoldIndex),2);
        }
        GameMain.worldRoot.StartGoldEffectOBJ(reward == 1 ? 20 : 50, _CollectButton.transform.position, _AssetsImage.transform.position, reward == 1 ? false : true, false);
        // The count starts from userdata.gold before CurrengGoldSaveInUserData changes it. Update
        // then lerps toward the saved total, so this call must come first.
        LerpChangeGold(userdata.gold, userdata.goldIndex, GameMain.instance._CurrentGold * reward, GameMain.instance._CurrentGoldIndex, reward == 1 ? 3 : 4);
        GameMain.instance.CurrengGoldSaveInUserData(reward);
        UpdateTopPanelInfo();
    }
}
