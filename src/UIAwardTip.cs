/*
 * Shows a reward popup for one of three rewards chosen by index (1 gold, 2 speed boost, 3
 * diamonds) and grants the reward when the player collects or doubles it. InitInfo fills the texts
 * and sprite and shows the panel, and the button listeners wired in Awake route clicks through
 * OnCollectButtonClick or OnDoubleButtonClick to the matching Gain method. Each Gain method either
 * grants the reward at once or shows an ad first and grants it in the ad callbacks. The per-frame
 * Update drives a timed action that keeps the double button's label and interactability in step
 * with video ad availability.
 */
using System;
using System.Timers;
using UnityEngine;
using UnityEngine.UI;
using GameBasic;
using UnityEngine.Events;

public class UIAwardTip : MonoBehaviour
{
    /// <summary>
    /// Slots by position: 0 is the heading, 1 the reward amount, 2 the collect label and 3 the
    /// double label.
    /// </summary>
    public Text[] awardTipAllText;
    public Button collectButton;
    public Button doubleButton;
    public Button CloseButton;
    private UserData userdata;
    public Sprite[] awarwSprite;
    public Image contentImage;
    public int index;
    /// <summary>
    /// Diamond reward per collect; the double button grants twice this, so 4 or 8.
    /// </summary>
    private int diamondCount = 4;
    private float awardTime = 5 * 60;
    private TimedAction m_UpdateTime;
    private int PleanIndex;
    private int ADSType;

    void Awake()
    {
        userdata = UserData.instance;
        // The panel is hidden right after the click, so a reward granted from an ad callback
        // arrives after the popup has closed.
        collectButton.onClick.AddListener(delegate {
            OnCollectButtonClick(this.index);
            gameObject.SetActive(false);
        });
        doubleButton.onClick.AddListener(delegate {
            OnDoubleButtonClick(this.index);
            gameObject.SetActive(false);
        });
        CloseButton.onClick.AddListener(delegate
        {
            // Only sends an analytics event for indices 1–3; any other index just hides the panel.
            switch(this.index)
            {
                case 1:
                    GameController.instance.GADesignEvent("click_main_collectGold_close");
                    break;
                case 2:
                    GameController.instance.GADesignEvent("event_speed_close");
                    break;
                case 3:
                    GameController.instance.GADesignEvent("event_diamond_close");
                    break;
            }
            gameObject.SetActive(false);
        });
        m_UpdateTime = new TimedAction(delegate ()
        {
            // Refreshes slot 3 from ad availability: gold and diamonds use the "AwardTipDouble"
            // text, speed uses "SpeedDoubel", and "LoadText" shows while no video ad is ready.
            if (UnityADSClass.m_Instance.m_HasVideoADS)
            {
                awardTipAllText[3].text = GameMain.instance.GetGameLanguageText((index == 1) || (index == 3) ? "AwardTipDouble" : "SpeedDoubel");
            }
            else
            {
                awardTipAllText[3].text = GameMain.instance.GetGameLanguageText("LoadText");
            }
            doubleButton.interactable = UnityADSClass.m_Instance.m_HasVideoADS;
        },1,1);
        // Fonts are set once here, not on each InitInfo.
        ChangeText();
    }

    void Update()
    {
        // The TimedAction only advances when Update calls it, so the ad check stops while the
        // panel's GameObject is inactive.
        if(m_UpdateTime != null)
        {
            m_UpdateTime.Update();
        }
    }

    private void OnCollectButtonClick(int _index)
    {
        switch (_index)
        {
            case 1:
                GainGold();
                break;
            case 2:
                GainSpeed();
                break;
            case 3:
                GainDiamond();
                break;
            default:
                break;
        }
    }

    private void OnDoubleButtonClick(int _index)
    {
        switch (_index)
        {
            case 1:
                GainGold(2);
                break;
            case 2:
                GainSpeed(2);
                break;
            case 3:
                GainDiamond(2);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Must be called with index 1, 2 or 3, because awarwSprite is read at index - 1. Index is
    /// stored before the panel is activated, so the listeners and timed action see the new reward
    /// type.
    /// </summary>
    public void InitInfo(int index)
    {
        doubleButton.interactable = UnityADSClass.m_Instance.m_HasVideoADS;
        // Default texts are written first, and the speed case then overwrites slots 1–3.
        this.awardTipAllText[0].text = GameMain.instance.GetGameLanguageText("AwardTipYouGet");
        this.awardTipAllText[2].text = GameMain.instance.GetGameLanguageText("AwardTipCollect");
        this.awardTipAllText[3].text = GameMain.instance.GetGameLanguageText("AwardTipDouble");
        this.index = index;
        this.gameObject.SetActive(true);
        contentImage.sprite = awarwSprite[index - 1];
        contentImage.SetNativeSize();
        switch (index)
        {
            case 1:
                // Gold is shown as the pending amount, a value and its separate index, formatted
                // by GetCompanyStr.
                this.awardTipAllText[1].text = GameMain.instance.GetCompanyStr(GameMain.instance._CurrentGold,GameMain.instance._CurrentGoldIndex);
                break;
            case 2:
                this.awardTipAllText[1].text = GameMain.instance.GetGameLanguageText("AwardTipSpeed");
                this.awardTipAllText[2].text = GameMain.instance.GetGameLanguageText("SpeedCollect");
                this.awardTipAllText[3].text = GameMain.instance.GetGameLanguageText("SpeedDoubel");
                break;
            case 3:
                this.awardTipAllText[1].text = diamondCount.ToString();
                break;
            default:
                break;
        }
    }

    public void ChangeText()
    {
        // Slot 1 keeps its font, because it holds numbers rather than localized text.
        for (int i = 0; i < awardTipAllText.Length; i++)
        {
            if(i == 1)
            {
                continue;
            }
            awardTipAllText[i].font = GameMain.uiMain.ChangeFont();
        } 
    }
    /// <summary>
    /// 获取当前金币
    /// reward 1 :collect 2 :double
    /// </summary>
    public void GetCurrentGold(int reward = 1)
    {
        GameMain.worldRoot.StartGoldEffectOBJ(reward == 1 ? 20 : 50, GameMain.uiMain._CollectButton.transform.position, GameMain.uiMain._AssetsImage.transform.position, reward == 1 ? false : true, false);
        // Passes the balance before the gain so the animation can run from the old value toward
        // old plus pending times reward.
        GameMain.uiMain.LerpChangeGold(userdata.gold, userdata.goldIndex, GameMain.instance._CurrentGold * reward, GameMain.instance._CurrentGoldIndex, reward == 1 ? 3 : 4);
        GameMain.instance.CurrengGoldSaveInUserData(reward);
        GameMain.uiMain.UpdateTopPanelInfo();
    }

    private void GainGold(int multiple = 1)
    {
        // Players below level 11 who have never prestiged get the reward with no ad; everyone else
        // goes through the ad branch below, since this second test is the exact opposite of the
        // first.
        if (UserData.instance.level < 11 && UserData.instance.GetPrestigeCount() == 0)
        {
            GetCurrentGold(multiple);
            return;
        }
        if (UserData.instance.level >= 11 || UserData.instance.GetPrestigeCount() > 0)
        {
            if (multiple == 1)
            {
                GameController.instance.GADesignEvent("click_main_collectGold_collect_behave");
                // Both callbacks grant the single reward; they differ only in the logged event, so
                // collecting works whether or not an ad was shown.
                UnityADSClass.m_Instance.NewShowInteritals(delegate {
                    GameController.instance.GADesignEvent("click_main_collectGold_collect : ADSType-1");
                    GetCurrentGold(1);
                }, delegate {
                    GameController.instance.GADesignEvent("click_main_collectGold_collect : ADSType-NoAD");
                    GetCurrentGold(1);
                });
            }
            else if (multiple == 2)
            {
                GameController.instance.GADesignEvent("click_main_collectGold_double_behave");
                var adsType = 0;
                // adsType is a captured local, so the log reads the value ShowVedioOrInteritals
                // returned once the assignment has happened; the null second argument means that
                // callback is not supplied.
                adsType = UnityADSClass.m_Instance.ShowVedioOrInteritals(delegate {
                    GameController.instance.GADesignEvent("click_main_collectGold_double : ADSType-" + adsType);
                    GetCurrentGold(multiple);
                }, null, delegate {
                    GameController.instance.GADesignEvent("click_main_collectGold_double : ADSType-NoAD");
                    GetCurrentGold(multiple);
                });
            }
        }
    }

    private void GetSpeed(int reward = 1)
    {
        // The speed effect is only started when less than one second of boost is left; otherwise
        // the running boost is just extended. For example, with 0 left a double starts the effect
        // and sets 600, while with 30 left a collect sets 90 with no new effect call.
        if (UserData.instance.SpeedDoubleTime < 1)
        {
            GameMain.worldRoot.AllBallSpeedDouble(true, 4f);
        }
        UserData.instance.SpeedDoubleTime += reward == 1 ? 60 : 600;
        // Stores the current local time as a string in version.
        UserData.instance.version = DateTime.Now.ToString();
    }

    /// <summary>
    /// Same gating as GainGold, with speed analytics events, and it grants through GetSpeed.
    /// </summary>
    private void GainSpeed(int multiple = 1)
    {
        if (UserData.instance.level < 11 && UserData.instance.GetPrestigeCount() == 0)
        {
            GetSpeed(multiple);
            return;
        }
        if (UserData.instance.level >= 11 || UserData.instance.GetPrestigeCount() > 0)
        {
            if (multiple == 1)
            {
                GameController.instance.GADesignEvent("event_speed_collect_behave");
                UnityADSClass.m_Instance.NewShowInteritals(delegate {
                    GameController.instance.GADesignEvent("event_speed_collect : ADSType-1");
                    GetSpeed(1);
                }, delegate {
                    GameController.instance.GADesignEvent("event_speed_collect : ADSType-NoAD");
                    GetSpeed(1);
                });
            }
            else if (multiple == 2)
            {
                GameController.instance.GADesignEvent("event_speed_double_behave");
                var adsType = 0;
                adsType = UnityADSClass.m_Instance.ShowVedioOrInteritals(delegate {
                    GameController.instance.GADesignEvent("event_speed_double : ADSType-" + adsType);
                    GetSpeed(multiple);
                }, null, delegate {
                    GameController.instance.GADesignEvent("event_speed_double : ADSType-NoAD");
                    GetSpeed(multiple);
                });
            }
        }
    }

    private void GetDiamond(int reward = 1)
    {
        // Plays one effect object per diamond, so 4 or 8, from a zero Vector2 start toward the top
        // diamond counter.
        GameMain.worldRoot.StartGoldEffectOBJ(diamondCount * reward, new Vector2(), GameMain.uiMain.m_TopGameGold.transform.position, true, true);
        // The lerp runs over 2 seconds from the old balance to the new one, so it must read
        // gameGold before the increment on the next line.
        GameMain.uiMain.LerpUpGameGold(userdata.gameGold, userdata.gameGold + diamondCount * reward, 2f);
        userdata.gameGold += diamondCount * reward;
    }

    /// <summary>
    /// Same gating and ad flow as GainGold, with diamond analytics events, and it grants through
    /// GetDiamond.
    /// </summary>
    private void GainDiamond(int multiple = 1)
    {
        if (UserData.instance.level < 11 && UserData.instance.GetPrestigeCount() == 0)
        {
            GetDiamond(multiple);
            return;
        }
        if (UserData.instance.level >= 11 || UserData.instance.GetPrestigeCount() > 0)
        {
            if (multiple == 1)
            {
                GameController.instance.GADesignEvent("event_diamond_collect_behave");
                UnityADSClass.m_Instance.NewShowInteritals(delegate {
                    GameController.instance.GADesignEvent("event_diamond_collect : ADSType-1");
                    GetDiamond(1);
                }, delegate {
                    GameController.instance.GADesignEvent("event_diamond_collect : ADSType-NoAD");
                    GetDiamond(1);
                });
            }
            else if (multiple == 2)
            {
                GameController.instance.GADesignEvent("event_diamond_double_behave");
                var adsType = 0;
                adsType = UnityADSClass.m_Instance.ShowVedioOrInteritals(delegate {
                    GameController.instance.GADesignEvent("event_diamond_double : ADSType-"+ adsType);
                    GetDiamond(multiple);
                }, null, delegate {
                    GameController.instance.GADesignEvent("event_diamond_double : ADSType-NoAD");
                    GetDiamond(multiple);
                });
            }
        }
    }
}
