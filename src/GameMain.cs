/*
 * Runs as the game's persistent singleton: it handles the periodic bookkeeping, language lookups
 * and the app's pause, focus and quit events. Awake claims the static instance, loads ball
 * prefabs, builds the TimedAction objects and chooses the language. After that, Update ticks the
 * logic scheduler and each non-null TimedAction every frame. The timed callbacks mostly count down
 * UserData.instance fields (buffs, turntable delay, free refresh) and push the results into the
 * static uiMain and worldRoot objects, so both must be assigned before those callbacks fire. Pause
 * and quit stamp userdata.version with the clock, and StartOpenCollectPanel later measures time
 * away from that stamp to credit offline progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LanteVik;
using GameBasic;
using UnityEngine.Purchasing;

/// <summary>
/// Order matters: Awake saves the chosen language as its int value in userdata.currentGameLanguage
/// and casts it back on later launches, so inserting or reordering members changes which language
/// existing saves map to.
/// </summary>
public enum GameLanguage
{
    Cn,
    En,
    Hk,
    Jp,
    Kr,
    FR,
    GE,
    rs
}

/// <summary>
/// StartResolvingPowerType only ever picks IphoneX, GooglePixel, AndroidAllScreen, IpadMINI or
/// Ipad; any other screen size keeps the field's starting value of Common.
/// </summary>
public enum ResolvingPowerType//分辨率类型
{
    IphoneX,
    GooglePixel,
    AndroidAllScreen,
    IpadMINI,
    Ipad,
    Common,
    Normal,
    AndroidPot2

}



/// <summary>
/// Only the first instance becomes GameMain.instance and is kept across scene loads; any later copy
/// logs an error and has this component destroyed.
/// </summary>
public class GameMain : MonoBehaviour
{
    public System.Action _ChenkGoldPay;
    /// <summary>
    /// Assigned in Awake by the first GameMain; other classes and the timed callbacks here reach
    /// the live object through it.
    /// </summary>
    public static GameMain instance;                                //Gamemain一些用于外部访问的变量
    public static System.Collections.Generic.List<System.Action> initActions = new System.Collections.Generic.List<System.Action>();
    /// <summary>
    /// Static and not assigned in this class; the timed callbacks, UpdateBuffTime and the lifecycle
    /// handlers dereference worldRoot and uiMain, many paths without a null check, so both must
    /// exist before those run.
    /// </summary>
    public static WorldRoot worldRoot;
    public static UIMain uiMain;
    public static UIAwardTip _uiAwardTip;

    /// <summary>
    /// Picks which column every text and name lookup below returns; set in Awake, from the device
    /// language on the first game and from the saved int otherwise.
    /// </summary>
    public GameLanguage _CurrentGameLanguage;

    /// <summary>
    /// Driven from Update through OnLogicLoop, which passes the frame counter before it is
    /// incremented, so the first call sees 0.
    /// </summary>
    public LogicScheduler mLogicScheduler = new LogicScheduler();
    public ResolvingPowerType m_ResLvingPowerType = ResolvingPowerType.Common;

    public AudioSource m_AudioSource;                        

    /// <summary>
    /// Backing field for Paused; Time.timeScale is the real effect, this only records the last
    /// value set through the property.
    /// </summary>
    private bool paused;
    /// <summary>
    /// Setting Paused forces Time.timeScale to 0 or 1, so unpausing always returns to normal speed
    /// and discards any 2x or 3x chosen by AddTimeScale.
    /// </summary>
    public bool Paused
    {
        get
        {
            return this.paused;
        }
        set
        {
            this.paused = value;
            Time.timeScale = (this.paused ? 0f : 1f);
        }
    }

    /// <summary>
    /// Counts Update calls; read by the scheduler and exposed read-only through logicLoopIndex.
    /// </summary>
    private int mLogicLoopIndex;
    public int logicLoopIndex
    {
        get { return mLogicLoopIndex; }
    }

    /// <summary>
    /// Each timed action is ticked by Update only while its field is non-null, so a callback that
    /// sets its own field to null (the banner and Google Play ones do) stops for good.
    /// m_TwoMinAction is never created here and ticks only if another class assigns it.
    /// </summary>
    private GameBasic.TimedAction m_MainTimeAction;
    private GameBasic.TimedAction m_ThreeMinAction;
    public GameBasic.TimedAction m_TwoMinAction;
    public GameBasic.TimedAction m_OneMinAction;
    public GameBasic.TimedAction m_BannerAction;
    private GameBasic.TimedAction m_GetGooglePlayInfoAction;

    private List<BallBody> _ballBodyList = new List<BallBody>();
    public List<BallBody> _BallBodyList
    {
        get { return _ballBodyList; }
        set { _ballBodyList = value; }
    }

    /// <summary>
    /// Filled in Awake from Resources when not already set, so a value set on the object takes
    /// precedence over the Resources prefab.
    /// </summary>
    public BallBody _BallBody;
    public BigBallBody _BigBallBody;

    /// <summary>
    /// Pending collected gold as a value/index pair, where the index selects the unit suffix that
    /// GetCompanyStr prints. Awake seeds it from userdata.currentCollect; CurrengGoldSaveInUserData
    /// adds it into userdata.gold and zeroes it.
    /// </summary>
    private float _currentGold;

    public float _CurrentGold
    {
        get
        {
            return _currentGold;
        }
        set
        {
            _currentGold = value;
        }
    }

    private int _currentGoldIndex;

    public int _CurrentGoldIndex
    {
        get { return _currentGoldIndex; }
        set { _currentGoldIndex = value; }
    }

    /// <summary>
    /// When true, pause and quit write the current time into userdata.version, which is the start
    /// point StartOpenCollectPanel measures offline time from.
    /// </summary>
    public bool _CanSaveUserData;

    /// <summary>
    /// Becomes true once StartOpenCollectPanel opens the collect panel; Start skips its own
    /// StartOpenCollectPanel call when this is already set.
    /// </summary>
    private bool m_OpenCollectPanel;

    // When StartOpenCollectPanel last counted the time away.
    private DateTime m_CountedTime;

    /// <summary>
    /// Counted down by one on each main tick and held at 0.
    /// </summary>
    public int m_RewardBlockDelay;

    /// <summary>
    /// Cached from UserData.instance near the end of Awake; every timed callback reads this field,
    /// not the singleton directly.
    /// </summary>
    private UserData userdata;

    /// <summary>
    /// Stays null until GameController's purchaser exposes a receipt; the Google Play action keeps
    /// polling while it is null.
    /// </summary>
    private ReceiptInfor purchaseInfo;

    /// <summary>
    /// Returns whether the prompt for the given index may show. No network, or Time.time under 180,
    /// always gives false. Otherwise index 0 needs level 11 or more, index 1 also needs big ball 0
    /// locked, index 2 needs big ball 1 locked and level 21 or more, and any other index gives
    /// false, unless the day check below returns true first.
    /// </summary>
    public bool EvaluateBool(int index)
    {
        if (GameController.instance.NotNetWork())//没网络不弹
        {
            return false;
        }

        // Time.time is scaled game time since startup, so it stops while Time.timeScale is 0 and
        // runs faster at 2x or 3x, shifting when this 180 gate opens.
        if (Time.time < 180)//游戏打开三分钟内不弹
        {
            return false;
        }

        // Only on a day-of-month other than the stored m_FirstDay can the two checks below return
        // true early, and both need big ball 1 still locked.
        if (System.DateTime.Now.Day != userdata.m_FirstDay)//第一次游戏时一天内不弹
        {
            if (userdata.unlockBigBall[1] == false && userdata.level >= 21)
            {
                // Example: level 25 with m_LockLevel 18 gives 25 >= 23, so true; with m_LockLevel
                // 22 it needs level 27, unless level 31 is reached first.
                if (userdata.level >= userdata.m_LockLevel + 5)
                {
                    return true;
                }

            }
            if (userdata.unlockBigBall[1] == false && userdata.level >= 31)
            {
                return true;
            }

        }

        if (index == 0)
        {
            return userdata.level >= 11;
        }
        else if (index == 1)
        {
            return userdata.unlockBigBall[0] == false && userdata.level >= 11;
        }
        else if (index == 2)
        {
            return userdata.unlockBigBall[1] == false && userdata.level >= 21;
        }

        return false;
    }

    #region 初始升级球
    private int m_BounsDelay = 10;
    #endregion

    /// <summary>
    /// Sixteen labels for GetLevelInterval: entry i covers levels up to (i+1)*10, and the last
    /// entry also takes every level above 150.
    /// </summary>
    private string[] LevelInterval = new string[]
    {
        "Lv10","Lv20","LV30","Lv40","Lv50","Lv60","Lv70","Lv80","Lv90","Lv100","Lv110","Lv120","Lv130","Lv140","Lv150","Lv150+"
    };
    /// <summary>
    /// Order matters: Init runs UserData.Init before userdata is read further down. The timed
    /// callbacks are created before userdata is assigned, but they read the field only when they
    /// run, after Awake has set it.
    /// </summary>
    private void Awake()                                            
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            Init();

        }
        else
        {
            Debug.LogError("Create multiple GameMain object");
            Destroy(this);
        }
        if (_uiAwardTip == null)
        {
            // Needs GameController.instance to exist already and a direct child named UIAwardTip
            // under its main canvas, since Transform.Find with a plain name searches only direct
            // children.
            _uiAwardTip = GameController.instance.m_MainCanvas.transform.Find("UIAwardTip").GetComponent<UIAwardTip>();
        }

        if (_BallBody == null)
        {
            // Paths are relative to a Resources folder; the prefab's root must carry the requested
            // component type or the load returns null.
            _BallBody = Resources.Load<BallBody>("Prefabs/BallBody/BallBody");
        }

        if (_BigBallBody == null)
        {
            _BigBallBody = Resources.Load<BigBallBody>("Prefabs/BallBody/BigBallBody");
        }

        // Main tick, in this order: UpdateBuffTime, the reward block countdown, the subscription
        // button, the turntable countdown and its entry board, the one-off no-ads block, the free
        // unlock check and the multiple panel. UpdateBuffTime and the subscription check use
        // uiMain without a null check, so it must be set before the first tick.
        m_MainTimeAction = new GameBasic.TimedAction(() =>
        {
            UpdateBuffTime();

            if (m_RewardBlockDelay > 0)
            {
                m_RewardBlockDelay--;
            }
            else
            {
                m_RewardBlockDelay = 0;
            }

            // Keeps the subscription button shown exactly while userdata.m_IsSubscription is
            // false; the activeSelf checks avoid calling SetActive on every tick.
            if (userdata.m_IsSubscription)
            {
                if (uiMain.m_SubscriptionOpenButton.gameObject.activeSelf)
                {
                    uiMain.m_SubscriptionOpenButton.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!uiMain.m_SubscriptionOpenButton.gameObject.activeSelf)
                {
                    uiMain.m_SubscriptionOpenButton.gameObject.SetActive(true);
                }
            }

            #region 幸运大转盘的开启与入口看板常亮逻辑
            // m_TurntableStartDelay counts main ticks since the last focus gain, because
            // OnApplicationFocus resets it. From the 15th tick on, the turntable button is shown
            // at level 16 or after any prestige; nothing here hides it again.
            m_TurntableStartDelay++;
            if (m_TurntableStartDelay >= 15)
            {
                if (userdata.level >= 16 || userdata.GetPrestigeCount() > 0)
                {
                    if (!uiMain.m_OpenTurntableButtonRigd.gameObject.activeSelf)
                    {
                        uiMain.m_OpenTurntableButtonRigd.gameObject.SetActive(true);
                    }
                }
            }

            // While TurntableDelay counts down, the entry board shows the remaining time and the
            // light, breathing and halo effects are off. On the tick it drops below 1 the
            // turntable state is reset, and later ticks take the else branch, which reverses the
            // visuals.
            if (userdata.TurntableDelay > 0)
            {
                userdata.TurntableDelay--;

                if (userdata.TurntableDelay < 1)
                {
                    userdata.TurntableDelay = 0;
                    userdata.TurntablePower = 1;
                    userdata.m_DashboardRewardIndex = 0;
                    userdata.TurntableCount = 0;
                }

                if (uiMain != null)
                {
                    // ChangeFont is compared with the current font and reassigned only on a
                    // mismatch, so a language switch updates the font on the next tick.
                    if (uiMain.m_OpenTurntableButton_Text.font != uiMain.ChangeFont())
                    {
                        uiMain.m_OpenTurntableButton_Text.font = uiMain.ChangeFont();
                    }

                    uiMain.m_OpenTurntableButton_Text.text = FloatInHMS(userdata.TurntableDelay);

                    //入口看板
                    if (!uiMain.m_OpenTurntableTimeBackGroup.activeSelf)
                    {
                        uiMain.m_OpenTurntableTimeBackGroup.SetActive(true);
                    }

                    if (uiMain.m_OpenTurntableLight.activeSelf)
                    {
                        uiMain.m_OpenTurntableLight.SetActive(false);
                    }

                    if (uiMain.m_DashboardBreathingEffect.isPlaying)
                    {
                        uiMain.m_DashboardBreathingEffect.Stop();
                        uiMain.m_DashboardHaloEffect.Stop();
                    }
                }
            }
            else
            {
                // With no delay running, this reset is applied on every tick, so a TurntablePower
                // above 1 set elsewhere while TurntableDelay is 0 drops back to 1 on the next
                // tick.
                userdata.TurntableDelay = 0;
                userdata.TurntablePower = 1;
                userdata.m_DashboardRewardIndex = 0;
                userdata.TurntableCount = 0;

                if (uiMain != null)
                {
                    //入口看板
                    if (uiMain.m_OpenTurntableTimeBackGroup.activeSelf)
                    {
                        uiMain.m_OpenTurntableTimeBackGroup.SetActive(false);
                    }

                    if (!uiMain.m_OpenTurntableLight.activeSelf)
                    {
                        uiMain.m_OpenTurntableLight.SetActive(true);
                    }

                    if (!uiMain.m_DashboardBreathingEffect.isPlaying)
                    {
                        uiMain.m_DashboardBreathingEffect.Play();
                        uiMain.m_DashboardHaloEffect.Play();
                    }
                }
            }

            if (uiMain != null)
            {
                // Example: TurntablePower 3 shows the localized PowerUp text followed by ×3, while
                // power 1 shows the text alone.
                if (userdata.TurntablePower > 1)
                {
                    uiMain.m_DashboardPowerText.text = instance.GetGameLanguageText("PowerUp") + "×" + userdata.TurntablePower;
                }
                else
                {
                    uiMain.m_DashboardPowerText.text = instance.GetGameLanguageText("PowerUp");
                }
            }
            #endregion

            // Opens the no-ads block after any prestige and at least 5 played ads; clearing
            // m_CanApperNoADS keeps it from opening again on later ticks.
            if (userdata.GetPrestigeCount() > 0 && userdata.m_PlayADSCount >= 5 && userdata.m_CanApperNoADS)
            {
                worldRoot.m_NoADSBlock.OpenBlock();
                userdata.m_CanApperNoADS = false;
            }

            #region 免费解锁工程球倒计时和是否可以免费解锁检查
            if (userdata.GetPrestigeCount() > 0 && uiMain != null && uiMain.m_FreeUnlockBallItem != null)
            {
                // MathfExpand.CompareMax is given gold, its index and the cost index of the item,
                // and its result divided by the cost's value gives the unlock progress.
                double progress = MathfExpand.CompareMax(userdata.gold, userdata.goldIndex, userdata.currentBallCostIndex[uiMain.m_FreeUnlockBallItem._ItemID]) / userdata.currentBallCost[uiMain.m_FreeUnlockBallItem._ItemID];

                // The free unlock button shows only while progress is strictly between 0.5 and 1.0
                // and a video ad is ready. Example: 0.7 with an ad shows it; 0.4, 1.0, or 0.7 with
                // no ad hides it.
                if (progress > 0.5f && progress < 1.0f && UnityADSClass.m_Instance.m_HasVideoADS)
                {
                    uiMain.m_FreeUnlockBallItem.OpenFreeUnlockButton(true);
                }
                else
                {
                    uiMain.m_FreeUnlockBallItem.OpenFreeUnlockButton(false);
                }
            }
            #endregion

            if (uiMain != null)
            {
                uiMain.UpdateMultiplePanel();
            }
        }, 1.5f, 1.0f);

        // Each run sets m_BallADSFreeLevelUp back to true. When a video ad is ready, each of the
        // ball and big ball free items is checked: if MathfExpand.Compare of gold against that
        // item's cost returns false, the item is marked free, its button shows and an
        // adlvup_appear design event is sent; otherwise its button and mask are hidden.
        m_OneMinAction = new GameBasic.TimedAction(() =>
        {
            m_BallADSFreeLevelUp = true;

            if (UnityADSClass.m_Instance.m_HasVideoADS)
            {
                if (uiMain.m_BallFreeItem != null)
                {
                    if (!MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBallCost[uiMain.m_BallFreeItem._ItemID], userdata.currentBallCostIndex[uiMain.m_BallFreeItem._ItemID]))
                    {
                        uiMain.m_BallFreeItem._IsFree = true;
                        uiMain.m_BallFreeItem._FreeButton.gameObject.SetActive(true);
                        GameController.instance.GADesignEvent("adlvup_appear");
                    }
                    else
                    {
                        uiMain.m_BallFreeItem._IsFree = false;
                        uiMain.m_BallFreeItem._FreeButton.gameObject.SetActive(false);
                        uiMain.m_BallFreeItem._FreeMask.SetActive(false);
                    }
                }

                if (uiMain.m_BigBallFreeItem != null)
                {
                    if (!MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[uiMain.m_BigBallFreeItem._ItemID], userdata.currentBigBallCostIndex[uiMain.m_BigBallFreeItem._ItemID]))
                    {
                        uiMain.m_BigBallFreeItem._IsFree = true;
                        uiMain.m_BigBallFreeItem._FreeButton.gameObject.SetActive(true);
                        GameController.instance.GADesignEvent("adlvup_appear");
                    }
                    else
                    {
                        uiMain.m_BigBallFreeItem._IsFree = false;
                        uiMain.m_BigBallFreeItem._FreeButton.gameObject.SetActive(false);
                        uiMain.m_BigBallFreeItem._FreeMask.SetActive(false);
                    }
                }
            }


        }, 60, 60);

        // Shows the floating reward only while the random bonus is not active: in editor test mode
        // at any level, otherwise only above level 15 with a screen or video ad ready. Each time
        // it shows the reward it calls Start on itself; runs that show nothing make no Start call.
        m_ThreeMinAction = new GameBasic.TimedAction(() =>      
        {
            if (GameController.instance.m_EditTest && !uiMain.m_RandomBonus.m_Bonus.activeSelf)
            {
                uiMain.m_FloatReward.gameObject.SetActive(true);
                m_ThreeMinAction.Start();
                return;
            }

            if (userdata.level > 15)                        
            {
                if (UnityADSClass.m_Instance.m_HasScreenADS || UnityADSClass.m_Instance.m_HasVideoADS)
                {
                    if (!uiMain.m_RandomBonus.m_Bonus.activeSelf)
                    {
                        GameController.instance.GADesignEvent("Bonus_appear");
                        uiMain.m_FloatReward.gameObject.SetActive(true);
                        m_ThreeMinAction.Start();
                    }
                }
            }
        }, 60, 1);

        // Polls until the purchaser's receipt is available, then sets the userdata subscription
        // from its autoRenewing flag, opening or closing it only when the state differs, and nulls
        // itself so Update stops ticking it.
        m_GetGooglePlayInfoAction = new GameBasic.TimedAction(() =>
        {
            if (purchaseInfo == null)
            {
                purchaseInfo = GameController.instance.m_Purchaser.receiptInfor;
            }

            if (purchaseInfo != null)
            {
                if (purchaseInfo.autoRenewing)
                {
                    Debug.LogError("已经订阅");
                    if (!userdata.m_IsSubscription)
                    {
                        userdata.OpenSubscription();
                    }
                }
                else
                {
                    Debug.LogError("未订阅或取消了订阅");
                    if (userdata.m_IsSubscription)
                    {
                        userdata.CloseSubscription();
                    }
                }

                Debug.LogError("Find GooglePlayInfo");

                m_GetGooglePlayInfoAction = null;
            }
        }, 1, 1);


        // Reads Screen.width and Screen.height once, here; a later resolution or orientation
        // change does not update m_ResLvingPowerType.
        StartResolvingPowerType();                                          //初始化分辨率类型

        userdata = UserData.instance;
        // Restores the pending gold pair saved by CurrengGoldSaveInUserData.
        _currentGold = userdata.currentCollect;
        _currentGoldIndex = userdata.currentCollectIndex;

        // The device language is mapped only on the first game: Spanish maps to rs, and any
        // language not listed maps to En. The result is saved as an int, so later launches keep it
        // even if the device language changes.
        if (userdata.firstGame)                                             //初始化语言
        {
            if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                _CurrentGameLanguage = GameLanguage.Cn;
            }
            else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                _CurrentGameLanguage = GameLanguage.Hk;
            }
            else if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                _CurrentGameLanguage = GameLanguage.Jp;
            }
            else if (Application.systemLanguage == SystemLanguage.Korean)
            {
                _CurrentGameLanguage = GameLanguage.Kr;
            }
            else if (Application.systemLanguage == SystemLanguage.French)
            {
                _CurrentGameLanguage = GameLanguage.FR;
            }
            else if (Application.systemLanguage == SystemLanguage.German)
            {
                _CurrentGameLanguage = GameLanguage.GE;
            }
            else if (Application.systemLanguage == SystemLanguage.Spanish)
            {
                _CurrentGameLanguage = GameLanguage.rs;
            }
            else
            {
                _CurrentGameLanguage = GameLanguage.En;
            }

            userdata.currentGameLanguage = (int)_CurrentGameLanguage;
        }
        else
        {
            _CurrentGameLanguage = (GameLanguage)userdata.currentGameLanguage;
        }
    }

    public static void Quit()
    {
        // Application.Quit has no effect while running inside the Unity editor.
        Application.Quit();
    }

    /// <summary>
    /// Not set anywhere in this class; BallLevelUpCanShowADS returns true only after another class
    /// sets it.
    /// </summary>
    public bool m_BallLevelUpCanShowADS;
    public bool m_BallADSFreeLevelUp;
    /// <summary>
    /// Returns false for a player who has never prestiged and is at level 11 or below. Otherwise it
    /// returns true only when m_HasScreenADS and m_BallLevelUpCanShowADS are both set. Example: no
    /// prestige at level 12 passes the first gate.
    /// </summary>
    public bool BallLevelUpCanShowADS()
    {
        if (userdata.GetPrestigeCount() == 0 && userdata.level <= 11)
        {
            return false;
        }
        else
        {
            if (UnityADSClass.m_Instance.m_HasScreenADS && m_BallLevelUpCanShowADS)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Uses the same level and prestige gate as BallLevelUpCanShowADS, but needs a video ad and
    /// m_BallADSFreeLevelUp, which the one-minute action sets back to true on every run.
    /// </summary>
    public bool BallADSFreeLevelUp()
    {
        if (userdata.GetPrestigeCount() == 0 && userdata.level <= 11)
        {
            return false;
        }
        else
        {
            if (UnityADSClass.m_Instance.m_HasVideoADS && m_BallADSFreeLevelUp)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Example: level 35 first fits (i+1)*10 at i=3 and gives Lv40, level 10 gives Lv10, and level
    /// 0 or below also gives Lv10. Level 200 matches no bucket and keeps the last index, giving
    /// Lv150+.
    /// </summary>
    public string GetLevelInterval(int level)
    {
        int index = LevelInterval.Length - 1;
        for (int i = 0; i < LevelInterval.Length; i++)
        {
            if (level <= (i+1) * 10)
            {
                index = i;
                break;
            }
        }


        return LevelInterval[index];
    }

    /// <summary>
    /// Only exact portrait pixel sizes match, so a swapped width and height, or any other size,
    /// leaves the current value in place. Unity logs all three Debug.LogError calls at error level
    /// even though they only report the detected type.
    /// </summary>
    private void StartResolvingPowerType()
    {
        if (Screen.width == 1125 && Screen.height == 2436)
        {
            m_ResLvingPowerType = ResolvingPowerType.IphoneX;
            Debug.LogError("ResolvingPowerType: IphoneX");
        }
        else if (Screen.width == 1440 && Screen.height == 2880)
        {
            m_ResLvingPowerType = ResolvingPowerType.GooglePixel;
            Debug.LogError("ResolvingPowerType: GooglePixel");
        }
        else if (Screen.width == 1080 && Screen.height == 2160)
        {
            m_ResLvingPowerType = ResolvingPowerType.AndroidAllScreen;
            Debug.LogError("ResolvingPowerType: AndroidAllScreen");
        }
        else if (Screen.width == 768 && Screen.height == 1024)
        {
            m_ResLvingPowerType = ResolvingPowerType.IpadMINI;
        }
        else if (Screen.width == 1536 && Screen.height == 2048)
        {
            m_ResLvingPowerType = ResolvingPowerType.Ipad;
        }
    }

    /// <summary>
    /// Runs only for the surviving instance, before the rest of Awake. It sets the frame rate
    /// target to 60, takes GameController's shared AudioSource, and calls UserData.Init before
    /// Awake reads UserData.instance.
    /// </summary>
    private void Init()  
    {
        Debug.LogFormat("{0}: Init", typeof(GameMain).Name);

        Application.targetFrameRate = 60;
        this.m_AudioSource = GameController.instance.m_AudioSource;//传递整个游戏的声音物体

        UserData.Init();


    }

    /// <summary>
    /// PlayOneShot plays the source's assigned clip over any sound already playing, so quick
    /// repeated clicks overlap; nothing plays while userdata.audio is off.
    /// </summary>
    public void PlayButtonAudio()
    {
        if (userdata.audio)
        {
            m_AudioSource.PlayOneShot(m_AudioSource.clip);  
        }
    }

    /// <summary>
    /// Runs once, after Awake, before the first Update.
    /// </summary>
    private void Start()
    {
        // The banner action exists only for players with neither remove-ads nor a subscription.
        // Once UnityADSClass reports a banner, it shows one at the bottom centre and nulls itself,
        // so the banner is requested once per launch.
        if (!userdata.removeADS && !userdata.m_IsSubscription)
        {
            m_BannerAction = new TimedAction(() =>
            {
                if (UnityADSClass.m_Instance.m_HasBanner)
                {
                    UnityADSClass.m_Instance.ShowADS(0, Banner_Positon.BOTTOM_CENTER);
                    m_BannerAction = null;
                }
            }, 5, 5);
        }

        userdata.ContrastSubscription();

        if (userdata.level > 5)
        {
            // Sends unlockOverLevel with an empty payload to the Android side on every launch past
            // level 5.
            UnityADSClass.m_Instance.MessageToAndroid("unlockOverLevel", string.Empty);
        }

        // Credits offline time for a cold start unless the collect panel was already opened.
        if (!m_OpenCollectPanel)
        {
            StartOpenCollectPanel();
            Debug.LogError("GameMain Start");
        }

        // Reset first so a repeated Start does not accumulate; it ends up counting the locked big
        // balls. Example: unlockBigBall [true, false, false] gives 2.
        userdata.m_PrestigeTipsIndex = 0;
        for (int i = 0; i < userdata.unlockBigBall.Count; i++)
        {
            if (!userdata.unlockBigBall[i])
            {
                userdata.m_PrestigeTipsIndex++;
            }
        }
    }

    /// <summary>
    /// Each frame runs the scheduler with the current index, increments it, then ticks the timed
    /// actions in a fixed order; an action nulled inside its own callback is skipped from the next
    /// frame on.
    /// </summary>
    private void Update()
    {
        OnLogicLoop();
        mLogicLoopIndex++;

        if (m_MainTimeAction != null)
        {
            m_MainTimeAction.Update();
        }

        if (m_ThreeMinAction != null)
        {
            m_ThreeMinAction.Update();
        }

        if (m_BannerAction != null)
        {
            m_BannerAction.Update();
        }

        if (m_TwoMinAction != null)
        {
            m_TwoMinAction.Update();
        }

        if (m_OneMinAction != null)
        {
            m_OneMinAction.Update();
        }

        if (m_GetGooglePlayInfoAction != null)
        {
            m_GetGooglePlayInfoAction.Update();
        }
    }

    //用于离线奖励
    public void GetOfflineReward(float offlineTime)
    {
        // Offline gold is the balls' damage times 2 times offlineTime. Example: damage 50 over 100
        // seconds gives 10000 before normalization. GetIndex reads that raw product together with
        // worldRoot.totalDamageIndex before AsFloat overwrites damage, so these two lines must
        // stay in this order.
        float damage = worldRoot.StatisticsBallDamage() * 2 * offlineTime;
        int index = worldRoot.totalDamageIndex;
        index = MathfExpand.GetIndex(damage, index);
        damage = MathfExpand.AsFloat(damage);

        // The gold animation starts from the old gold, so it runs before userdata.gold is updated.
        // goldIndex is then read from MathfExpand.ADDIndex straight after ADD, which is how the
        // sum's value and index are paired here.
        uiMain.LerpChangeGold(userdata.gold, userdata.goldIndex, damage, index, 3.0f);

        userdata.gold = MathfExpand.ADD(userdata.gold, userdata.goldIndex, damage, index);
        userdata.goldIndex = MathfExpand.ADDIndex;


        // Refreshes both ball panels and the top bar so costs and affordability reflect the new
        // gold at once.
        uiMain.GetBallPanel().NewUpdateBallItemInfo();
        uiMain.GetBigBallPanel().NewUpdateBigBallItemInfo();
        uiMain.UpdateTopPanelInfo();
    }

    /// <summary>
    /// Looks the key up in GameLanguageDataDIC and returns the column for the current language; the
    /// Null string is returned only when the language holds a value outside the enum's members.
    /// </summary>
    public string GetGameLanguageText(string value)
    {
        switch (_CurrentGameLanguage)
        {

            case GameLanguage.Cn:
                {
                    return GameResInfo.instance.GameLanguageDataDIC[value].Cn;
                }
            case GameLanguage.En:
                {
                    return GameResInfo.instance.GameLanguageDataDIC[value].En;
                }
            case GameLanguage.Hk:
                {
                    return GameResInfo.instance.GameLanguageDataDIC[value].Hk;
                }
            case GameLanguage.Jp:
                {
                    return GameResInfo.instance.GameLanguageDataDIC[value].Jp;
                }
            case GameLanguage.Kr:
                {
                    return GameResInfo.instance.GameLanguageDataDIC[value].Kr;
                }
            case GameLanguage.FR:
                {
                    return GameResInfo.instance.GameLanguageDataDIC[value].FR;
                }
            case GameLanguage.GE:
                {
                    return GameResInfo.instance.GameLanguageDataDIC[value].GE;
                }
            case GameLanguage.rs:
                {
                    return GameResInfo.instance.GameLanguageDataDIC[value].rs;
                }
        }

        return "Null";

    }

    /// <summary>
    /// Indexes BallBodyData directly, so index must be a valid position in it; the per-language
    /// name field is chosen the same way as in GetGameLanguageText.
    /// </summary>
    public string GetBallName(int index)
    {
        switch (_CurrentGameLanguage)
        {
            case GameLanguage.Cn:
                return GameResInfo.instance.BallBodyData[index].cnname;
            case GameLanguage.En:
                return GameResInfo.instance.BallBodyData[index].enname;
            case GameLanguage.Hk:
                return GameResInfo.instance.BallBodyData[index].hkname;
            case GameLanguage.Jp:
                return GameResInfo.instance.BallBodyData[index].jpname;
            case GameLanguage.Kr:
                return GameResInfo.instance.BallBodyData[index].krname;
            case GameLanguage.FR:
                return GameResInfo.instance.BallBodyData[index].frname;
            case GameLanguage.GE:
                return GameResInfo.instance.BallBodyData[index].gename;
            case GameLanguage.rs:
                return GameResInfo.instance.BallBodyData[index].rsname;
        }

        return "Null";
    }

    /// <summary>
    /// Same lookup as GetBallName, but on BigBallBodyData.
    /// </summary>
    public string GetBigBallName(int index)
    {
        switch (_CurrentGameLanguage)
        {
            case GameLanguage.Cn:
                return GameResInfo.instance.BigBallBodyData[index].cnname;
            case GameLanguage.En:
                return GameResInfo.instance.BigBallBodyData[index].enname;
            case GameLanguage.Hk:
                return GameResInfo.instance.BigBallBodyData[index].hkname;
            case GameLanguage.Jp:
                return GameResInfo.instance.BigBallBodyData[index].jpname;
            case GameLanguage.Kr:
                return GameResInfo.instance.BigBallBodyData[index].krname;
            case GameLanguage.FR:
                return GameResInfo.instance.BigBallBodyData[index].frname;
            case GameLanguage.GE:
                return GameResInfo.instance.BigBallBodyData[index].gename;
            case GameLanguage.rs:
                return GameResInfo.instance.BigBallBodyData[index].rsname;
        }

        return "Null";
    }

    /// <summary>
    /// The mapping is inverted on purpose: onoff true returns the AudioOff text and false returns
    /// AudioOn.
    /// </summary>
    public string GetSwtichAuidoText(bool onoff)
    {
        if (onoff)
        {
            switch (_CurrentGameLanguage)
            {
                case GameLanguage.Cn:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOff"].Cn;
                case GameLanguage.En:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOff"].En;
                case GameLanguage.Hk:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOff"].Hk;
                case GameLanguage.Jp:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOff"].Jp;
                case GameLanguage.Kr:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOff"].Kr;
                case GameLanguage.FR:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOff"].FR;
                case GameLanguage.GE:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOff"].GE;
                case GameLanguage.rs:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOff"].rs;
            }

        }
        else
        {
            switch (_CurrentGameLanguage)
            {
                case GameLanguage.Cn:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOn"].Cn;
                case GameLanguage.En:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOn"].En;
                case GameLanguage.Hk:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOn"].Hk;
                case GameLanguage.Jp:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOn"].Jp;
                case GameLanguage.Kr:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOn"].Kr;
                case GameLanguage.FR:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOn"].FR;
                case GameLanguage.GE:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOn"].GE;
                case GameLanguage.rs:
                    return GameResInfo.instance.GameLanguageDataDIC["AudioOn"].rs;
            }
        }



        return "Null";
    }

    /// <summary>
    /// Called once per main tick. Each buff counter drops by 1 and its booster text is refreshed.
    /// It dereferences uiMain, worldRoot and the ball and booster panels directly, so all of them
    /// must exist before the main action first fires.
    /// </summary>
    private void UpdateBuffTime()
    {
        // Once the supply tank timer is out, the item reads Standby and CHECK when no reward
        // waits, or Arrived and Collect once m_SupplyTankRewardIndex is positive. Below level 20
        // with no prestige, the button reads Lv 20 instead.
        if (userdata.m_SupplyTankRewardTime < 1)
        {
            userdata.m_SupplyTankRewardTime = 0;


            if (userdata.level >= 20 || userdata.GetPrestigeCount() > 0)
            {
                uiMain.GetBallPanel().m_SupplyTankItem._ItemLevelText.text = userdata.m_SupplyTankRewardIndex <= 0 ? this.GetGameLanguageText("Standby") : this.GetGameLanguageText("Arrived");
                uiMain.GetBallPanel().m_SupplyTankItem.m_ItemBut_Text.text = userdata.m_SupplyTankRewardIndex <= 0 ? instance.GetGameLanguageText("CHECK") : instance.GetGameLanguageText("Collect");
            }
            else
            {
                uiMain.GetBallPanel().m_SupplyTankItem.m_ItemBut_Text.text = "Lv 20";
            }

            if (userdata.m_SupplyTankRewardIndex > 0)
            {
                if (!uiMain.m_SupplyTipsRed.activeSelf)
                {
                    uiMain.m_SupplyTipsRed.SetActive(true);
                }

                // The panel opens automatically only once: m_CanAutoOpen is cleared right after
                // Open.
                if (uiMain.m_UISupplyTank.m_CanAutoOpen)
                {
                    uiMain.m_UISupplyTank.Open();
                    uiMain.m_UISupplyTank.m_CanAutoOpen = false;
                }

            }
            else
            {
                if (uiMain.m_SupplyTipsRed.activeSelf)
                {
                    uiMain.m_SupplyTipsRed.SetActive(false);
                }
            }
        }
        else
        {
            // While counting down, the item shows the remaining time and the red tip stays hidden.
            userdata.m_SupplyTankRewardTime--;

            if (userdata.level >= 20 || userdata.GetPrestigeCount() > 0)
            {
                uiMain.GetBallPanel().m_SupplyTankItem._ItemLevelText.text = FloatInHMS(userdata.m_SupplyTankRewardTime);
                uiMain.GetBallPanel().m_SupplyTankItem.m_ItemBut_Text.text = instance.GetGameLanguageText("CHECK");
            }
            else
            {
                uiMain.GetBallPanel().m_SupplyTankItem.m_ItemBut_Text.text = "Lv 20";
            }
            if (uiMain.m_SupplyTipsRed.activeSelf)
            {
                uiMain.m_SupplyTipsRed.SetActive(false);
            }
        }

        // While m_InComeDelay counts down, the income button is disabled and shows the time left.
        // On the tick it drops below 1, it is enabled only if a video ad is ready, and its text
        // returns to Boost.
        if (userdata.m_InComeDelay > 0)
        {
            userdata.m_InComeDelay--;

            if (uiMain.m_GainTipsRed.activeSelf)
            {
                uiMain.m_GainTipsRed.SetActive(false);
            }

            if (uiMain.GetBoostersPanel().m_Income.m_ItemButton.interactable)
            {
                uiMain.GetBoostersPanel().m_Income.m_ItemButton.interactable = false;
                uiMain.GetBoostersPanel().m_Income.m_ItemBut_Text.color = uiMain.GetBoostersPanel().m_ButtonDisColor;
                uiMain.GetBoostersPanel().m_Income.m_ItemBut_ADSImage.color = uiMain.GetBoostersPanel().m_ButtonDisColor;
            }

            uiMain.GetBoostersPanel().m_Income.m_ItemBut_Text.text = FloatInHMS(userdata.m_InComeDelay);

            if (userdata.m_InComeDelay < 1)
            {
                uiMain.GetBoostersPanel().m_Income.m_ItemButton.interactable = UnityADSClass.m_Instance.m_HasVideoADS;
                uiMain.GetBoostersPanel().m_Income.m_ItemBut_Text.text = GetGameLanguageText("Boost");
                uiMain.GetBoostersPanel().m_Income.m_ItemBut_Text.color = uiMain.GetBoostersPanel().m_Income.m_TextColor;
                uiMain.GetBoostersPanel().m_Income.m_ItemBut_ADSImage.color = uiMain.GetBoostersPanel().m_Income.m_TextColor;
            }

        }
        else
        {
            // The button's enabled state is set only on the tick the red tip is first shown, from
            // whether a video ad is ready at that moment; later ticks leave it as is.
            userdata.m_InComeDelay = 0;

            if (!uiMain.m_GainTipsRed.activeSelf)
            {
                uiMain.m_GainTipsRed.SetActive(true);
                uiMain.GetBoostersPanel().m_Income.m_ItemButton.interactable = UnityADSClass.m_Instance.m_HasVideoADS;
                uiMain.GetBoostersPanel().m_Income.m_ItemBut_Text.text = GetGameLanguageText("Boost");
                uiMain.GetBoostersPanel().m_Income.m_ItemBut_Text.color = uiMain.GetBoostersPanel().m_Income.m_TextColor;
                uiMain.GetBoostersPanel().m_Income.m_ItemBut_ADSImage.color = uiMain.GetBoostersPanel().m_Income.m_TextColor;
            }
        }

        // Ball speed doubling is switched off once, on the tick the counter drops below 1; later
        // ticks only hold it at 0.
        if (userdata.SpeedDoubleTime > 0)
        {
            userdata.SpeedDoubleTime--;

            if (userdata.SpeedDoubleTime < 1)
            {
                if (worldRoot != null)
                {
                    worldRoot.AllBallSpeedDouble(false, 2);
                }
            }
        }
        else
        {
            userdata.SpeedDoubleTime = 0;
        }

        // While running, the item shows the time left with Extend. At 0 it shows the default
        // GainInfo[0] text, and AutoTap(false) is called on every tick, not only when the timer
        // ends.
        if (userdata.AutoATKTime > 0)
        {
            userdata.AutoATKTime--;

            uiMain.GetBoostersPanel().m_AutoATKItem._ItemDamageText.text = GetGameLanguageText("Time") + FloatInHMS(userdata.AutoATKTime);

            uiMain.GetBoostersPanel().m_AutoATKItem.m_ItemBut_Text.text = GetGameLanguageText("Extend");
        }
        else
        {

            uiMain.GetBoostersPanel().m_AutoATKItem._ItemDamageText.text = GameResInfo.instance.GainInfo[0].buttext;

            uiMain.GetBoostersPanel().m_AutoATKItem.m_ItemBut_Text.text = GetGameLanguageText("Boost");

            worldRoot.AutoTap(false);
        }


        // When PowerDoubleTime is out, temporaryMultiple is cleared on every tick, and the
        // multiple panel hides only if currentMultiple is also 0.
        if (userdata.PowerDoubleTime > 0)
        {
            userdata.PowerDoubleTime--;

            uiMain.GetBoostersPanel().m_PowerItem._ItemDamageText.text = GetGameLanguageText("Time") + FloatInHMS(userdata.PowerDoubleTime);

            uiMain.GetBoostersPanel().m_PowerItem.m_ItemBut_Text.text = GetGameLanguageText("Extend");
        }
        else
        {
            userdata.temporaryMultiple = 0;

            userdata.PowerDoubleTime = 0;

            if (userdata.currentMultiple == 0)
            {
                uiMain.m_MultiplePanel.gameObject.SetActive(false);
            }



            uiMain.GetBoostersPanel().m_PowerItem._ItemDamageText.text = GameResInfo.instance.GainInfo[3].buttext;
            uiMain.GetBoostersPanel().m_PowerItem.m_ItemBut_Text.text = GetGameLanguageText("Boost");
        }

        if (worldRoot != null)
        {
            worldRoot.CheckLevel();
        }

        // While the award tip is open on index 1, its second text follows the pending gold through
        // GetCompanyStr.
        if (_uiAwardTip != null)
        {
            if (_uiAwardTip.gameObject.activeSelf == true)
            {
                if (_uiAwardTip.index == 1)
                {
                    _uiAwardTip.awardTipAllText[1].text = instance.GetCompanyStr(instance._CurrentGold, instance._CurrentGoldIndex);
                }
            }
        }

        // The refresh countdown runs only while currentfreeCount is below freeCount. When
        // freeRefreshTime reaches 0, the count is refilled to freeCount and the button opens. If
        // freeRefreshTime is already 0 while the count is below the maximum, nothing here refills
        // it.
        if (userdata.currentfreeCount < userdata.freeCount && uiMain != null)
        {
            if (userdata.currentfreeCount > 0)
            {
                uiMain.GetBoostersPanel().FreeDiamondOpen();
            }
            else
            {
                uiMain.GetBoostersPanel().FreeDiamondClose();
            }

            if (userdata.freeRefreshTime > 0)
            {
                userdata.freeRefreshTime--;

                if (userdata.freeRefreshTime <= 0)
                {
                    userdata.freeRefreshTime = 0;
                    userdata.currentfreeCount = userdata.freeCount;
                    uiMain.GetBoostersPanel().FreeDiamondOpen();
                }
            }
        }

        // Copies live world state into userdata on every tick, so a save at pause or quit holds HP
        // and damage values at most one tick old.
        userdata._CurrentHitDamage = worldRoot._CurrentHitDamage;
        userdata._CurrentHitDamageIndex = worldRoot._CurrentHitDamageIndex;

        userdata._SquareTotalHP = worldRoot._LifeSquareTotalHP;
        userdata._SquareTotalHPIndex = worldRoot._LifeSquareTotalHPIndex;

        userdata.m_BossHP = worldRoot.m_BossBlock._CurrentHP;
        userdata.m_BossHPIndex = worldRoot.m_BossBlock._CurrentHPIndex;

        // The two HP lists in userdata must be at least as long as worldRoot._squareParent. A dead
        // square is stored as HP 0 with index 0, whatever HP it still reports.
        for (int i = 0; i < worldRoot._squareParent.Count; i++)
        {
            userdata.currentSquareHPList[i] = worldRoot._squareParent[i]._CurrentHP;
            userdata.currentSquareHPIndexList[i] = worldRoot._squareParent[i]._CurrentHPIndex;

            if (worldRoot._squareParent[i]._IsDie)
            {
                userdata.currentSquareHPList[i] = 0;
                userdata.currentSquareHPIndexList[i] = 0;
            }
        }

        // gameTime and levelTime count main ticks.
        userdata.gameTime++;
        userdata.levelTime++;
    }

    /// <summary>
    /// Cycles Time.timeScale from 1 to 2 to 3 and back to 1. From 0 it goes to 1 without clearing
    /// the paused field, so Paused still reads true.
    /// </summary>
    public void AddTimeScale()
    {
        Time.timeScale = Time.timeScale + 1;

        if (Time.timeScale > 3)
        {
            Time.timeScale = 1;
        }
    }

    //把浮点数转换成时间格式00:00:00
    public string FloatInHMS(float time)
    {
        // Example: 3725 seconds gives 1 hour, with 125 seconds left over giving 2 minutes and 5
        // seconds, so the result is 01:02:05. Fractions are floored, so 59.7 gives 00:00:59, and
        // hours are not capped, so 360000 gives 100:00:00.
        float hours = 0;
        float minutes = 0;


        float seconds = time;
        float disSeconds = time % 3600;




        hours = Mathf.Floor(time / 3600);

        minutes = Mathf.Floor(disSeconds / 60);
        seconds = Mathf.Floor(disSeconds % 60);





        string hstr = hours < 10 ? "0" + hours : hours.ToString();
        string mstr = minutes < 10 ? "0" + minutes : minutes.ToString();
        string sstr = seconds < 10 ? "0" + seconds : seconds.ToString();


        return string.Format("{0}:{1}:{2}", hstr, mstr, sstr);
    }

    public string FloatInMS(float time)
    {
        // Splits time the same way as FloatInHMS but prints only minutes and seconds within the
        // hour. Example: 3725 gives 02:05.
        float hours = 0;
        float minutes = 0;


        float seconds = time;
        float disSeconds = time % 3600;




        hours = Mathf.Floor(time / 3600);

        minutes = Mathf.Floor(disSeconds / 60);
        seconds = Mathf.Floor(disSeconds % 60);





        string mstr = minutes < 10 ? "0" + minutes : minutes.ToString();
        string sstr = seconds < 10 ? "0" + seconds : seconds.ToString();


        return string.Format("{0}:{1}", mstr, sstr);
    }

    /// <summary>
    /// Measures time away from userdata.version, caps it at 172800 seconds, takes it off each
    /// running buff and cooldown, and opens the offline collect panel when the gap qualifies. It
    /// runs from Start and on every focus gain. userdata.version must be a date string that
    /// Convert.ToDateTime can parse in the current culture, as DateTime.Now.ToString writes at
    /// pause and quit.
    /// </summary>
    public void StartOpenCollectPanel()
    {
        if (instance != null)
        {
            // Makes both boost buttons reflect whether a video ad is ready right now.
            if (uiMain != null && uiMain.GetBoostersPanel() != null)
            {
                uiMain.GetBoostersPanel().m_PowerItem.m_ItemButton.interactable = UnityADSClass.m_Instance.m_HasVideoADS;
                uiMain.GetBoostersPanel().m_AutoATKItem.m_ItemButton.interactable = UnityADSClass.m_Instance.m_HasVideoADS;
            }
        }

        TimeSpan ts = DateTime.Now - Convert.ToDateTime(userdata.version);
        // Time that an earlier call (Start, or an earlier return of focus) counted is not counted again.
        if (DateTime.Now - m_CountedTime < ts)
            ts = DateTime.Now - m_CountedTime;
        // Set after the comparison, so the next call counts only from this moment. On the first
        // call m_CountedTime is DateTime's default, far in the past, so the gap from version is
        // used.
        m_CountedTime = DateTime.Now;

        float offlineTime;
        // Example: three days away is 259200 seconds, which is at least 172800, so only 172800
        // seconds are credited; 600 seconds away credits 600.
        if (ts.TotalSeconds >= 172800)
        {
            offlineTime = 172800;
        }
        else
        {
            offlineTime = (float)ts.TotalSeconds;
        }


        // The supply tank timer is reduced only when above 1 and is not clamped here;
        // UpdateBuffTime sets it to 0 on its next tick once it is below 1.
        if (userdata.m_SupplyTankRewardTime > 1)
        {
            userdata.m_SupplyTankRewardTime -= offlineTime;
        }

        // The turntable delay does not advance while a turntable ad is in progress.
        if (userdata.TurntableDelay > 0 && !userdata.IsPlayTurntableADS)
        {
            userdata.TurntableDelay -= offlineTime;

            if (userdata.TurntableDelay < 1)
            {
                userdata.TurntableDelay = 0;
                userdata.TurntablePower = 1;
                userdata.TurntableCount = 0;
            }
        }


        if (userdata.m_InComeDelay > 0)
        {
            userdata.m_InComeDelay -= offlineTime;

            if (userdata.m_InComeDelay < 1)
            {
                userdata.m_InComeDelay = 0;
            }
        }

        // When the refresh finishes offline, free counts are refilled here; the button opens now
        // only if the bottom panels already exist, and otherwise UpdateBuffTime opens it on a
        // later tick.
        if (userdata.freeRefreshTime > 0)
        {
            userdata.freeRefreshTime -= offlineTime;

            if (userdata.freeRefreshTime < 1)
            {
                userdata.freeRefreshTime = 0;
                userdata.currentfreeCount = userdata.freeCount;
                if (uiMain != null && uiMain._BottomPanels.Count > 0)
                {
                    uiMain.GetBoostersPanel().FreeDiamondOpen();
                }
            }
        }

        // The auto-attack text is refreshed at once, so the booster panel does not show the
        // pre-offline time until the next tick.
        if (userdata.AutoATKTime > 0)
        {
            userdata.AutoATKTime -= offlineTime;

            if (userdata.AutoATKTime > 0)
            {
                if (uiMain.GetBallPanel() != null)
                {
                    uiMain.GetBoostersPanel().m_AutoATKItem._ItemDamageText.text = GetGameLanguageText("Time") + FloatInHMS(userdata.AutoATKTime);

                    uiMain.GetBoostersPanel().m_AutoATKItem.m_ItemBut_Text.text = GetGameLanguageText("Extend");
                }
            }
            else
            {
                userdata.AutoATKTime = 0;

                if (uiMain.GetBallPanel() != null)
                {
                    uiMain.GetBoostersPanel().m_AutoATKItem._ItemDamageText.text = GameResInfo.instance.GainInfo[0].buttext;

                    uiMain.GetBoostersPanel().m_AutoATKItem.m_ItemBut_Text.text = GetGameLanguageText("Boost");
                }
            }

        }

        if (userdata.SpeedDoubleTime > 0)
        {
            userdata.SpeedDoubleTime -= offlineTime;

            if (userdata.SpeedDoubleTime <= 0)
            {
                userdata.SpeedDoubleTime = 0;

                if (worldRoot != null)
                {
                    worldRoot.AllBallSpeedDouble(false, 2);
                }
            }
        }

        // RevenueDoubleTime is only reduced here by offline time; UpdateBuffTime does not count it
        // down.
        if (userdata.RevenueDoubleTime > 0)
        {
            userdata.RevenueDoubleTime -= offlineTime;

            if (userdata.RevenueDoubleTime <= 0)
            {
                userdata.RevenueDoubleTime = 0;
                userdata.temporaryMultiple = 0;
            }
        }

        if (userdata.PowerDoubleTime > 0)
        {
            userdata.PowerDoubleTime -= offlineTime;

            if (userdata.PowerDoubleTime < 1)
            {
                userdata.PowerDoubleTime = 0;
                userdata.temporaryMultiple = 0;

                if (userdata.currentMultiple == 0)
                {
                    uiMain.m_MultiplePanel.gameObject.SetActive(false);
                }
            }
        }

        // The base is the _TotalDamage saved at pause or quit, times 2, times offlineTime, and
        // doubled again for subscribers. Example: saved 10 over 600 seconds for a subscriber gives
        // 10×2×600×2 = 24000 before AsForFloat normalizes it with the stored index.
        if (!UnityADSClass.m_Instance.m_ADSPlaying && ts.TotalMinutes >= 0.08)//离线约五秒以上时显示离线奖励,且不是因为播放广告而退出
        {
            userdata._TotalDamage = userdata._TotalDamage * 2 * offlineTime * (userdata.m_IsSubscription == false ? 1 : 2);
            userdata._TotalDamage = MathfExpand.AsForFloat(userdata._TotalDamage, userdata._TotalDamageIndex);
            userdata._TotalDamageIndex = MathfExpand.MathfForIndex;

            // The panel opens only when the normalized value is above 1, so a zero or tiny saved
            // damage shows no reward.
            if (userdata._TotalDamage > 1)
            {
                uiMain._CollectMask.OpenPanel(1);
                m_OpenCollectPanel = true;
            }

        }

        // Cleared at the end of every call, so returning from an ad suppresses the reward only for
        // this one call.
        UnityADSClass.m_Instance.m_ADSPlaying = false;
    }

    /// <summary>
    /// On every focus gain, it asks Android about ad loading, credits offline time, and closes the
    /// turntable dashboard unless a turntable ad is playing. It also restarts the 15-tick turntable
    /// count and shows the turntable button only while power is above 1 or a turntable ad is
    /// playing.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)                                     //当屏幕获得焦点
    {
        if (focusStatus)
        {
            UnityADSClass.m_Instance.MessageToAndroid("isLoaded", "{\"adType\": 2}");

            StartOpenCollectPanel();

            if (uiMain != null)
            {
                if (uiMain.m_Dashboard.IsOpen && !userdata.IsPlayTurntableADS)
                {
                    uiMain.m_Dashboard.Close();
                }
            }

            m_TurntableStartDelay = 0;

            if (uiMain != null)
            {
                uiMain.m_OpenTurntableButton.gameObject.SetActive(userdata.TurntablePower > 1 || userdata.IsPlayTurntableADS);
                // When the button is hidden because power is below 2 and no turntable ad is
                // playing, it is also put back at anchored position (52, -52).
                if (userdata.TurntablePower < 2 && !userdata.IsPlayTurntableADS)
                {
                    uiMain.m_OpenTurntableButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(52.0f, -52.0f);
                }
            }
        }
    }

    /// <summary>
    /// When suspending with no ad playing, it hides both collect masks, keeps current world damage
    /// as the base for the next offline reward, and stamps version only if saving is enabled or
    /// this is the first game. When an ad is playing, version is always stamped. Either way
    /// firstGame is cleared and a save is started.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)           //当移动设备挂起和恢复
    {
        if (pauseStatus)
        {
            if (!UnityADSClass.m_Instance.m_ADSPlaying)//玩家未看广告退出
            {
                if (uiMain._CollectMask.gameObject.activeSelf)
                {
                    uiMain._CollectMask.gameObject.SetActive(false);
                }

                if (uiMain.m_FiveCollectMask.gameObject.activeSelf)
                {
                    uiMain.m_FiveCollectMask.gameObject.SetActive(false);
                }



                // _TotalDamage is replaced only when the world reports positive damage, so a zero
                // reading keeps the earlier base.
                if (worldRoot.StatisticsBallDamage() > 0f)
                {
                    userdata._TotalDamage = worldRoot.StatisticsBallDamage();
                    userdata._TotalDamageIndex = worldRoot.totalDamageIndex;
                }

                if (_CanSaveUserData)
                {
                    userdata.version = DateTime.Now.ToString();

                }

                if (userdata.firstGame)
                {
                    userdata.version = DateTime.Now.ToString();
                }
            }
            else
            {
                userdata.version = DateTime.Now.ToString();
            }
            userdata.firstGame = false;
            userdata.SaveAsync();
        }
    }

    /// <summary>
    /// Follows the same save steps as a pause with no ad playing, except that the collect masks are
    /// left alone.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (worldRoot.StatisticsBallDamage() > 0f)
        {
            userdata._TotalDamage = 0;
            userdata._TotalDamage = worldRoot.StatisticsBallDamage();
            userdata._TotalDamageIndex = worldRoot.totalDamageIndex;
        }

        if (_CanSaveUserData)
        {
            userdata.version = DateTime.Now.ToString();

        }

        if (userdata.firstGame)
        {
            userdata.version = DateTime.Now.ToString();
        }

        userdata.firstGame = false;
        userdata.SaveAsync();

    }

    /// <summary>
    /// Appends the unit suffix from CompanyData[index]. Index 0, or a value above 99.9, shows no
    /// decimals; a value above 9.9 shows one, and anything else shows two. Example: (12.34, 2)
    /// gives 12.3 plus entry 2's suffix, and (5, 0) gives 5. The decimal separator follows the
    /// current culture.
    /// </summary>
    public string GetCompanyStr(float num, int index)
    {
        string price;

        if (index == 0 || num > 99.9)
        {
            price = num.ToString("0") + GameResInfo.instance.CompanyData[index].company;
        }
        else if (num > 9.9)
        {
            price = num.ToString("0.0") + GameResInfo.instance.CompanyData[index].company;
        }
        else
        {
            price = num.ToString("0.00") + GameResInfo.instance.CompanyData[index].company;
        }


        return price;
    }

    private void OnLogicLoop()
    {
        mLogicScheduler.OnLogicLoop(mLogicLoopIndex);
    }

    /// <summary>
    /// Adds the pending gold times doubel to userdata.gold. Example: pending 3.5 at index 2 with
    /// doubel 2 adds 7 at index 2. currentCollect receives the amount before doubling, then the
    /// pending pair is zeroed and the ball panels are refreshed to match the new gold.
    /// </summary>
    public void CurrengGoldSaveInUserData(int doubel = 1)
    {
        userdata.gold = MathfExpand.ADD(userdata.gold, userdata.goldIndex, _currentGold * doubel, _currentGoldIndex);
        userdata.goldIndex = MathfExpand.ADDIndex;
        userdata.currentCollect = _currentGold;
        userdata.currentCollectIndex = _currentGoldIndex;
        _currentGold = 0;
        _currentGoldIndex = 0;

        uiMain.GetBallPanel().NewUpdateBallItemInfo();
        uiMain.GetBigBallPanel().NewUpdateBigBallItemInfo();

    }

    /// <summary>
    /// Counts main ticks since the last focus gain; once it reaches 15, the main tick may show the
    /// turntable button.
    /// </summary>
    private int m_TurntableStartDelay;

    #region 利润表
    private float Profit;
    private int ProfitIndex;
    #endregion

    #region 计算伤害
    private float tempdamage;
    private int tempindex;
    #endregion
}
