/*
 * Supply tank panel. Each watched video ad adds one order, up to five, and four hours to a stored
 * countdown. When that time is below 1, the stored orders are collected as stacked rewards. Open
 * and Close go through MenuManager's OpenPanel and ClosePanel with callbacks. While the panel is
 * open, Update calls UpdaTime every frame to refresh the countdown, swap the order and collect
 * buttons, and track video-ad availability on the order button. UpdaReward maps the order count
 * onto the reward masks, the slot sprites and the particle settings from that count's
 * SupplyTankData row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISupplyTank : MenuManager
{
    [Header("ParticleSystem")]
    public ParticleSystem m_StarParticle;
    public ParticleSystem m_LineParticle;
    public ParticleSystem m_BallParticle;
    [Space(20)]
    [Header("Button")]
    public Button m_CloseButton;
    public Button m_OrderButton;
    public Button m_CollectButton;
    [Space(20)]
    [Header("Sprite")]
    public Sprite m_LockSprite;
    public Sprite m_UnLockSprite;
    [Space(20)]
    [Header("Text")]
    public Text m_TitleText;
    public Text m_ArriveText;
    public Text m_OrderButText;
    public Text m_CollectButText;
    [Space(20)]
    [Header("Icon")]
    public Image m_ADSIcon;

    UserData userdata;
    [Space(20)]
    [Header("RewardItemsMask")]
    public List<RectTransform> m_RewardItemsMask = new List<RectTransform>();

    /// <summary>
    /// Slot backgrounds. The first Count get the unlocked sprite and the rest get the lock sprite.
    /// </summary>
    public List<Image> m_BackGroupMask = new List<Image>();
    [Space(20)]
    [Header("Property")]
    bool m_canAutoOpen = true;
    public bool m_CanAutoOpen
    {
        get { return m_canAutoOpen; }
        set { m_canAutoOpen = value; }
    }
    void Awake()
    {
        userdata = UserData.instance;
        m_CanAutoOpen = true;
        m_CloseButton.onClick.AddListener(Close);
        m_OrderButton.onClick.AddListener(delegate ()
        {
            // No more orders once five are stored. At that point UpdaTime also replaces this
            // button with the collect button.
            if (userdata.m_SupplyTankRewardIndex >= 5)
            {
                return;
            }
            // This event uses index + 1, and Order logs the index after incrementing it, so both
            // name the order being placed.
            GameController.instance.GADesignEvent("supplytank_click_" + (userdata.m_SupplyTankRewardIndex + 1) + "_behave", -1);
            // Order runs only from the video success callback; the no-ad callback only logs.
            UnityADSClass.m_Instance.NewShowVideoADS(delegate()
            {
                Order("ADSType-2");
            }, null, delegate ()
            {
                GameController.instance.GADesignEvent("supplytank_click_" + userdata.m_SupplyTankRewardIndex + ":ADSType-NoAD", -1);
            });
        });
        m_CollectButton.onClick.AddListener(delegate ()
        {
            // Rewards are granted only when the stored time is below 1. Otherwise the button acts
            // as Await and just closes the panel.
            if (userdata.m_SupplyTankRewardTime<1)
            {
                GameController.instance.GADesignEvent("supplytank_click_collect" + userdata.m_SupplyTankRewardIndex, -1);
                // Rewards stack: with n orders, cases 0 to n-1 all run. For example, 3 orders give
                // 8 hours of offline reward, 10 game gold and one level for each ball and big ball
                // whose unlock flag is false, skipping ball 0.
                for (int i = 0; i < userdata.m_SupplyTankRewardIndex; i++)
                {
                    switch (i)
                    {
                        case 0:
                            GameMain.instance.GetOfflineReward(8 * 3600f);
                            // The 8-hour gold effect plays only with fewer than four orders; from
                            // four orders on, case 3 plays it instead.
                            if (userdata.m_SupplyTankRewardIndex <4)
                            {
                                GameMain.worldRoot.StartGoldEffectOBJ(50, GameMain.uiMain._CollectButton.transform.position, GameMain.uiMain._AssetsImage.transform.position, true);
                            }
                            break;
                        case 1:
                            userdata.gameGold += 10;
                            userdata.SaveAsync();
                            GameMain.uiMain.UpdateGameGold();
                            break;
                        case 2:
                            for (int j = 0; j < userdata.unlockBall.Count; j++)
                            {
                                if (!userdata.unlockBall[j] && j != 0)
                                {
                                    GameMain.worldRoot.BallLevelUp(j);
                                    GameMain.uiMain.GetBallPanel().NewBallItemLevelUp(j);
                                }
                            }

                            for (int j = 0; j < userdata.unlockBigBall.Count; j++)
                            {
                                if (!userdata.unlockBigBall[j])
                                {
                                    GameMain.worldRoot.BigBallLevelUp(j);
                                    GameMain.uiMain.GetBigBallPanel().NewBigBallItemLevelUp(j);
                                }
                            }
                            break;
                        case 3:
                            GameMain.instance.GetOfflineReward(24 * 3600f);
                            GameMain.worldRoot.StartGoldEffectOBJ(50, GameMain.uiMain._CollectButton.transform.position, GameMain.uiMain._AssetsImage.transform.position, true);
                            break;
                        case 4:
                            for (int j = 0; j < userdata.unlockBall.Count; j++)
                            {
                                if (!userdata.unlockBall[j] && j != 0)
                                {
                                    GameMain.worldRoot.BallLevelUp(j);
                                    // Called twice, so these balls gain two levels in this tier on
                                    // top of case 2's one.
                                    GameMain.worldRoot.BallLevelUp(j);
                                    GameMain.uiMain.GetBallPanel().NewBallItemLevelUp(j);
                                }
                            }

                            for (int j = 0; j < userdata.unlockBigBall.Count; j++)
                            {
                                if (!userdata.unlockBigBall[j])
                                {
                                    GameMain.worldRoot.BigBallLevelUp(j);
                                    GameMain.worldRoot.BigBallLevelUp(j);
                                    GameMain.uiMain.GetBigBallPanel().NewBigBallItemLevelUp(j);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                // Resets to zero orders and refreshes the stars and masks; the countdown value is
                // not changed here.
                userdata.m_SupplyTankRewardIndex = 0;
                GameMain.uiMain.GetBallPanel().m_SupplyTankItem.ChangeSupplyTankStar(userdata.m_SupplyTankRewardIndex);
                UpdaReward(userdata.m_SupplyTankRewardIndex);

                m_CollectButton.gameObject.SetActive(false);
                m_OrderButton.gameObject.SetActive(true);
            }
            else
            {
                GameController.instance.GADesignEvent("supplytank_await", -1);
                ClosePanel(null);
            }
        });
    }

    private void Update()
    {
        if (IsOpen)
        {
            UpdaTime(userdata.m_SupplyTankRewardTime);

            if (m_OrderButton.gameObject.activeSelf)
            {
                if (m_OrderButton.interactable != UnityADSClass.m_Instance.m_HasVideoADS)
                {
                    m_OrderButton.interactable = UnityADSClass.m_Instance.m_HasVideoADS;
                }
            }
        }
    }

    public void Order(string GAStr)
    {
        userdata.m_SupplyTankRewardIndex++;
        // Each order adds 4 × 3600 = 14400 seconds, so back-to-back orders extend the same
        // countdown.
        userdata.m_SupplyTankRewardTime += 4 * 3600;

        // Clamps at 5 for calls to the public Order that skip the button's own check.
        if(userdata.m_SupplyTankRewardIndex>=5)
        {
            userdata.m_SupplyTankRewardIndex = 5;
        }
        GameMain.uiMain.GetBallPanel().m_SupplyTankItem.ChangeSupplyTankStar(userdata.m_SupplyTankRewardIndex);
        UpdaReward(userdata.m_SupplyTankRewardIndex);

        GameController.instance.GADesignEvent("supplytank_click_" + userdata.m_SupplyTankRewardIndex + ":" + GAStr, -1);

    }

    public void UpdaText()
    {
        m_TitleText.text = GameMain.instance.GetGameLanguageText("Supplytank");
        // Shows Standby with no orders; otherwise the formatted time while it is above 1, and
        // Arrived after that.
        m_ArriveText.text = userdata.m_SupplyTankRewardIndex == 0 ? GameMain.instance.GetGameLanguageText("Standby") : userdata.m_SupplyTankRewardTime > 1 ? GameMain.instance.FloatInHMS(userdata.m_SupplyTankRewardTime) : GameMain.instance.GetGameLanguageText("Arrived");
        m_OrderButText.text = GameMain.instance.GetGameLanguageText("Order");

        m_TitleText.font = GameMain.uiMain.ChangeFont();
        m_ArriveText.font = GameMain.uiMain.ChangeFont();
        m_OrderButText.font = GameMain.uiMain.ChangeFont();
        m_CollectButText.font = GameMain.uiMain.ChangeFont();
    }

    public void UpdaReward(int Count)
    {
        for (int i = 0; i < m_RewardItemsMask.Count; i++)
        {
            if (i < Count)
            {
                m_RewardItemsMask[i].anchoredPosition = Vector2.one * 5000;
            }
            else
            {
                m_RewardItemsMask[i].anchoredPosition = Vector2.zero;
            }
        }

        for (int i = 0; i < m_BackGroupMask.Count; i++)
        {
            if (i < Count)
            {
                m_BackGroupMask[i].sprite = m_UnLockSprite;
            }
            else
            {
                m_BackGroupMask[i].sprite = m_LockSprite;
            }
        }

        // startSize gives back a MinMaxCurve copy, so it is edited and assigned back; the module
        // struct writes straight through to the particle system.
        ParticleSystem.MainModule mainModule= m_StarParticle.main;
        ParticleSystem.MinMaxCurve minMaxCurve =mainModule.startSize;
        // Count indexes SupplyTankData directly, so the table needs a row for every count from 0
        // to 5.
        minMaxCurve.constantMin = GameResInfo.instance.SupplyTankData[Count].starscalemin;
        minMaxCurve.constantMax = GameResInfo.instance.SupplyTankData[Count].starscalemax;
        mainModule.startSize = minMaxCurve;

        ParticleSystem.VelocityOverLifetimeModule velocityModule= m_StarParticle.velocityOverLifetime;
        // Negated so the stars drift toward negative x at the row's speed.
        velocityModule.xMultiplier = -GameResInfo.instance.SupplyTankData[Count].starspeed;

        mainModule = m_LineParticle.main;
        minMaxCurve = mainModule.startSize;
        minMaxCurve.constantMin = GameResInfo.instance.SupplyTankData[Count].stickroundmin;
        minMaxCurve.constantMax = GameResInfo.instance.SupplyTankData[Count].stickroundmax;
        mainModule.startSize = minMaxCurve;
        mainModule.startSpeed = GameResInfo.instance.SupplyTankData[Count].sticklenth;

        mainModule = m_BallParticle.main;
        mainModule.startSize = GameResInfo.instance.SupplyTankData[Count].ballsize;
    }

    public void UpdaTime(float time)
    {
        // While more than 1 remains, the countdown is shown. At five orders the collect button
        // appears labelled Await; below five, the order button stays.
        if (time>1)
        {
            m_ArriveText.text = GameMain.instance.GetGameLanguageText("Arrivein") + GameMain.instance.FloatInHMS(userdata.m_SupplyTankRewardTime);
            if (userdata.m_SupplyTankRewardIndex >= 5)
            {
                // The activeSelf checks stop SetActive being called every frame from Update.
                if (!m_CollectButton.gameObject.activeSelf)
                {
                    m_OrderButton.gameObject.SetActive(false);
                    m_CollectButton.gameObject.SetActive(true);
                }
                m_CollectButText.text = GameMain.instance.GetGameLanguageText("Await");
            }
            else
            {
                if (!m_OrderButton.gameObject.activeSelf)
                {
                    m_OrderButton.gameObject.SetActive(true);
                    m_CollectButton.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Countdown finished: Standby with no orders, otherwise Arrived, with the collect
            // button labelled Collect.
            m_ArriveText.text = userdata.m_SupplyTankRewardIndex == 0 ?GameMain.instance.GetGameLanguageText("Standby") : GameMain.instance.GetGameLanguageText("Arrived");
            if (userdata.m_SupplyTankRewardIndex > 0)
            {
                if(!m_CollectButton.gameObject.activeSelf)
                {
                    m_OrderButton.gameObject.SetActive(false);
                    m_CollectButton.gameObject.SetActive(true);
                }
                m_CollectButText.text = GameMain.instance.GetGameLanguageText("Collect");
            }
        }
    }

    public void Open()
    {
        // Text, masks, particle settings and the order button state are refreshed in the OpenPanel
        // callback on every open.
        OpenPanel(delegate ()
        {
            UpdaText();
            m_TitleText.font = GameMain.uiMain.ChangeFont();
            m_ArriveText.font = GameMain.uiMain.ChangeFont();
            m_OrderButText.font = GameMain.uiMain.ChangeFont();
            UpdaReward(userdata.m_SupplyTankRewardIndex);
            m_OrderButton.interactable = UnityADSClass.m_Instance.m_HasVideoADS;
            GameController.instance.GADesignEvent("supplytank_open", -1);
        });
    }

    public void Close()
    {
        ClosePanel(delegate ()
        {
            GameController.instance.GADesignEvent("supplytank_close", -1);
        });
    }
}
