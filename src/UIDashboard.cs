/*
 * Shows a power-up gauge whose tier, UserData.m_DashboardRewardIndex from 0 to 5, picks an attack
 * multiplier and an amount of extra boost time from parallel tier-indexed tables. The buff button
 * shows an ad, an interstitial at tier 0 and a rewarded video above it. GetBuff then raises the
 * tier, writes TurntablePower, adds to TurntableDelay and starts a pointer swing of 0.5. While the
 * panel is open, Update swings the pointer from m_TempRewardIndex to the current tier and shows
 * the remaining time. Once the time is 1 or less, it rewrites the labels with the tier 0 and tier
 * 1 values and swings the pointer again.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBasic;
using UnityEngine.Events;


public class UIDashboard : MenuManager
{
    //UI
    [Header("Dashboard")]
    public RectTransform m_Pointer;

    [Space(20)]
    [Header("Anim")]
    public Animation m_PointerAnim;

    [Space(20)]
    [Header("Button")]
    public Button m_CloseButton;
    public Button m_GetBuffButton;

    [Space(20)]
    [Header("Text")]
    public Text m_TitleText;
    public Text m_CurrentDashboardText;
    public Text m_CurrentDashboardTime;
    public Text m_TipsText;
    public Text m_NextBonusText;
    public Text m_GetBuffButText;

    [Space(20)]
    [Header("Image")]
    public Image m_ADSSprite;

    //旋转角度
    float[] m_Angle = new float[] { 0.8f, 0.4f, 0, -0.4f, -0.8f, -1f };

    /// <summary>
    /// Parallel tables indexed by tier 0 to 5; the gauge angles are kept in the same order. For
    /// example, tier 3 shows "+4Min", adds 240 seconds and gives ×4. Tier 5 keeps ×5 but adds 600.
    /// </summary>
    string[] m_TextStr = new string[] { "No Time", "+2Min", "+3Min", "+4Min", "+5Min", "+10Min" };
    float[] m_AddTime = new float[] { 0, 120, 180, 240, 300, 600 };
    int[] m_AddReward = new int[] { 1, 2, 3, 4, 5, 5 };

    [Header("Attribute")]
    UserData userdata;
    UnityADSClass ADSClass;
    /// <summary>
    /// Tier the pointer is currently drawn at, used as the start of the next swing.
    /// </summary>
    int m_TempRewardIndex;
    /// <summary>
    /// Kept false during a swing so Update does not re-enable the buff button mid-animation.
    /// </summary>
    bool m_CanUpdateADS;
    /// <summary>
    /// Captured once so OpenVideoButton can restore the layout that CloseVideoButton changes.
    /// </summary>
    float m_ButTextStartSizeX;
    Vector2 m_ButTextStartPos;
    TimeCounter m_LerpTime = new TimeCounter();
    void Awake()
    {
        userdata = UserData.instance;
        ADSClass = UnityADSClass.m_Instance;
        m_TempRewardIndex = userdata.m_DashboardRewardIndex;
        m_ButTextStartSizeX = m_GetBuffButText.rectTransform.sizeDelta.x;
        m_ButTextStartPos = m_GetBuffButText.rectTransform.anchoredPosition;
        m_CloseButton.onClick.AddListener(Close);
        // The event name's tier is capped at 5: index 3 reports x4, and indexes 4 and 5 both
        // report x5. IsPlayTurntableADS is raised before the ad and lowered by GetBuff or the
        // failure callbacks.
        m_GetBuffButton.onClick.AddListener(() =>
        {
            GameController.instance.GADesignEvent("power_x" + (userdata.m_DashboardRewardIndex + 1 < 5 ? userdata.m_DashboardRewardIndex + 1 : 5) + "_click_behave", -1);
            userdata.IsPlayTurntableADS = true;
            // At tier 0 the interstitial's no-ad path still grants the buff. From tier 1 a video
            // is required, and a failed or missing video only clears the flag.
            if (userdata.m_DashboardRewardIndex < 1)
            {
                ADSClass.NewShowInteritals(() =>
                {
                    GetBuff();
                    GameController.instance.GADesignEvent("power_x" + userdata.m_DashboardRewardIndex + "_click : ADSType-1", -1);
                }, () =>
                {
                    GetBuff();
                    GameController.instance.GADesignEvent("power_x" + userdata.m_DashboardRewardIndex + "_click : ADSType-NoAD", -1);
                });
            }
            else
            {
                ADSClass.NewShowVideoADS(() =>
                {
                    GetBuff();
                    GameController.instance.GADesignEvent("power_x" + userdata.m_DashboardRewardIndex + "_click : ADSType-2", -1);
                }, () => {
                    userdata.IsPlayTurntableADS = false;
                },
                () =>
                {
                    userdata.IsPlayTurntableADS = false;
                    GameController.instance.GADesignEvent("power_x" + userdata.m_DashboardRewardIndex + "_click : ADSType-NoAD", -1);
                });
            }
        });
    }

    void Update()
    {
        if (IsOpen)
        {
            if (m_CanUpdateADS)
            {
                m_GetBuffButton.interactable = ADSClass.m_HasVideoADS;
            }
            // Tier 0 uses the interstitial, so the ad icon is hidden and the label widened.
            if (userdata.m_DashboardRewardIndex < 1)
            {
                CloseVideoButton();
            }
            else
            {
                OpenVideoButton();
            }
            if (m_LerpTime.HasTarget() && !m_LerpTime.ReachTarget())
            {
                m_LerpTime.Update();
                // Interpolates between the gauge entries of the old and new tier. Halfway from
                // tier 0 (0.8) to tier 1 (0.4) gives 0.6.
                TempAngle = Mathf.Lerp(m_Angle[m_TempRewardIndex], m_Angle[userdata.m_DashboardRewardIndex], m_LerpTime.Completion);
                m_Pointer.rotation = new Quaternion(0, 0, TempAngle, 1);
            }
            // Swing finished. Update parks the timer, resumes the idle animation and adopts the
            // new tier as the next swing's start. It also re-enables the button according to ad
            // availability.
            if (m_LerpTime.HasTarget() && m_LerpTime.ReachTarget())
            {
                SetLerpTime(0);
                m_PointerAnim.Play();
                m_CanUpdateADS = true;
                m_TempRewardIndex = userdata.m_DashboardRewardIndex;
                m_GetBuffButton.interactable = ADSClass.m_HasVideoADS;
            }
            // The activeSelf check makes the expiry branch run only once, on the frame the time
            // label is still visible.
            if (userdata.TurntableDelay > 1f)
            {
                if (!m_CurrentDashboardTime.gameObject.activeSelf)
                {
                    m_CurrentDashboardTime.gameObject.SetActive(true);
                }
                m_CurrentDashboardTime.text = GameMain.instance.FloatInHMS(userdata.TurntableDelay);
            }
            else
            {
                if (m_CurrentDashboardTime.gameObject.activeSelf)
                {
                    m_CurrentDashboardTime.gameObject.SetActive(false);
                    // Starts a swing of 0.5 toward whatever tier UserData now holds.
                    SetLerpTime(0.5f);
                    m_PointerAnim.Stop();
                    m_CurrentDashboardText.text = GameMain.instance.GetGameLanguageText("ATKBonus") + "×" + m_AddReward[0];
                    m_NextBonusText.text = GameMain.instance.GetGameLanguageText("ATKBonus") + "<color=#06FA25>×" + m_AddReward[1] + "</color>," + GameMain.instance.GetGameLanguageText("DashboardTime") + "<color=#06FA25>" + m_TextStr[1] + "</color>";
                    m_GetBuffButText.text = m_TextStr[1];
                }
            }
        }
    }

    void SetLerpTime(float t)
    {
        m_LerpTime.SetTarget(t);
        m_LerpTime.Start();
    }



    /// <summary>
    /// Raises the tier with a ceiling of 5. At the top tier, each further buff adds another 600
    /// while the multiplier stays 5. A swing is started only if none is running; a running one
    /// still ends at the latest tier, because Update reads the current tier each frame.
    /// </summary>
    void GetBuff()
    {
        userdata.IsPlayTurntableADS = false;
        userdata.m_DashboardRewardIndex++;
        if (userdata.m_DashboardRewardIndex >= 5)
        {
            userdata.m_DashboardRewardIndex = 5;
        }
        userdata.TurntablePower = m_AddReward[userdata.m_DashboardRewardIndex];
        userdata.TurntableDelay += m_AddTime[userdata.m_DashboardRewardIndex];
        if (!m_LerpTime.HasTarget())
        {
            SetLerpTime(0.5f);
        }
        m_PointerAnim.Stop();
        m_CanUpdateADS = false;
        m_GetBuffButton.interactable = false;
        m_CurrentDashboardText.text = GameMain.instance.GetGameLanguageText("ATKBonus") + "×" + m_AddReward[userdata.m_DashboardRewardIndex];
        m_NextBonusText.text = GameMain.instance.GetGameLanguageText("ATKBonus") + "<color=#06FA25>×" + m_AddReward[GetNextRewardIndex()] + "</color>," + GameMain.instance.GetGameLanguageText("DashboardTime") + "<color=#06FA25>" + m_TextStr[GetNextRewardIndex()] + "</color>";
        m_GetBuffButText.text = m_TextStr[GetNextRewardIndex()];
    }

    /// <summary>
    /// Capped at 5, so at the top tier the "next" text repeats ×5 and +10Min.
    /// </summary>
    int GetNextRewardIndex()
    {
        if (userdata.m_DashboardRewardIndex >= 5)
        {
            return 5;
        }
        else
        {
            return userdata.m_DashboardRewardIndex + 1;
        }
    }


    /// <summary>
    /// Restores the label size and position captured in Awake and shows the ad icon.
    /// </summary>
    void OpenVideoButton()
    {
        m_GetBuffButText.rectTransform.sizeDelta = new Vector2(m_ButTextStartSizeX, m_GetBuffButText.rectTransform.sizeDelta.y);
        m_GetBuffButText.rectTransform.anchoredPosition = m_ButTextStartPos;
        if (!m_ADSSprite.gameObject.activeSelf)
        {
            m_ADSSprite.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Widens the label by 150 and centres it where the ad icon would be.
    /// </summary>
    void CloseVideoButton()
    {
        m_GetBuffButText.rectTransform.sizeDelta = new Vector2(m_ButTextStartSizeX + 150f, m_GetBuffButText.rectTransform.sizeDelta.y);
        m_GetBuffButText.rectTransform.anchoredPosition = Vector2.zero;
        if (m_ADSSprite.gameObject.activeSelf)
        {
            m_ADSSprite.gameObject.SetActive(false);
        }
    }
    float TempAngle;

    /// <summary>
    /// The callback applies fonts and texts. It snaps the pointer to the current tier without a
    /// swing, so Update starts its next swing from there.
    /// </summary>
    [ContextMenu("Open")]
    public void Open()
    {
        OpenPanel(() =>
        {
            m_TitleText.font = GameMain.uiMain.ChangeFont();
            m_TipsText.font = GameMain.uiMain.ChangeFont();
            m_CurrentDashboardText.font = GameMain.uiMain.ChangeFont();
            m_NextBonusText.font = GameMain.uiMain.ChangeFont();
            m_GetBuffButText.font = GameMain.uiMain.ChangeFont();
            m_TitleText.text = GameMain.instance.GetGameLanguageText("PowerUp");
            m_TipsText.text = GameMain.instance.GetGameLanguageText("Buffincrease");
            m_CurrentDashboardText.text = GameMain.instance.GetGameLanguageText("ATKBonus") + "×" + m_AddReward[userdata.m_DashboardRewardIndex];
            m_NextBonusText.text = GameMain.instance.GetGameLanguageText("ATKBonus") + "<color=#06FA25>×" + m_AddReward[GetNextRewardIndex()] + "</color>," + GameMain.instance.GetGameLanguageText("DashboardTime") + "<color=#06FA25>" + m_TextStr[GetNextRewardIndex()] + "</color>";
            m_GetBuffButText.text = m_TextStr[GetNextRewardIndex()];
            m_GetBuffButton.interactable = ADSClass.m_HasVideoADS;
            m_TempRewardIndex = userdata.m_DashboardRewardIndex;
            m_Pointer.rotation = new Quaternion(0, 0, m_Angle[m_TempRewardIndex], 1);
            m_PointerAnim.Play();
            m_CanUpdateADS = true;
            GameController.instance.GADesignEvent("power_open", -1);
        });
    }

    /// <summary>
    /// Stops the idle animation and holds off button updates from Update until the panel is opened
    /// again.
    /// </summary>
    public void Close()
    {
        ClosePanel(() =>
        {
            m_PointerAnim.Stop();
            m_CanUpdateADS = false;
            GameController.instance.GADesignEvent("power_close", -1);
        });
    }
}
