/*
 * Manages a clickable reward block that waits hidden below the play area until a periodic check
 * marks it ready. The check needs a non-boss level, a level above 20 or at least one prestige, a
 * loaded video ad and a reward delay below 1. Once the block is ready the check stops running
 * until a click clears the flag. OpenRewardBlock places the block and restarts the delay,
 * BeClicked shows the award tip, plays the burst and hides the block, and BeHit starts a short
 * scale-back from 90%.
 */
using GameBasic;
using UnityEngine;

public class RandomRewardBlock : MonoBehaviour
{
    private bool m_isUser = false;
    public bool m_IsUser { get { return m_isUser; } }
    private bool m_isReady = false;
    public bool m_IsReady { get { return m_isReady; } }
    [Header("BlockBody")]
    public GameObject m_BlockBody;
    [Space(20)]
    [Header("Hit Effect")]
    private Vector3 m_StartSize;
    [Space(20)]
    [Header("Boom Effect")]
    public ParticleSystem m_BoomEffect;

    private GameBasic.TimeCounter m_HitEffectTime = new TimeCounter();
    [Header("Bottom_Property")]
    private GameBasic.TimedAction m_CheckTime;


    private Vector2 m_HidePos;
    private UserData userdata;
    void Awake()
    {
        userdata = UserData.instance;
        // The hidden position and the start scale are captured before anything moves or scales the
        // body.
        m_HidePos = new Vector2(0f, -20f);
        m_StartSize = m_BlockBody.transform.localScale;
        m_BlockBody.transform.position = m_HidePos;

        m_CheckTime = new TimedAction(() =>
        {
                if (!userdata.m_IsBossLevel)
                {
                    if (userdata.level > 20 || userdata.GetPrestigeCount() > 0)
                    {
                        if (UnityADSClass.m_Instance.m_HasVideoADS && GameMain.instance.m_RewardBlockDelay < 1)
                        {
                           

                            m_isReady = true;
                        }

                    }
                }

        }, 1f, 1f, null, null);
    }

    private void Update()
    {
        if (m_CheckTime!=null&&m_isReady==false)
        {
            m_CheckTime.Update();
        }
        if (m_HitEffectTime.HasTarget()&&!m_HitEffectTime.ReachTarget())
        {
            m_HitEffectTime.Update();
            // Lerps from the current scale rather than from the fixed 90%, so the approach eases
            // faster than linear and reaches full size when completion reaches 1.
            m_BlockBody.transform.localScale = Vector3.Lerp(m_BlockBody.transform.localScale, m_StartSize, m_HitEffectTime.Completion);
        }
    }

    public void OpenRewardBlock(Vector2 initPos) {
        GameController.instance.GADesignEvent("event_diamond_appear");
        m_isUser = true;
        m_BlockBody.transform.position = initPos;
        // Sets the shared delay to 120. The readiness check needs it below 1, so the block cannot
        // become ready again until the delay falls that far.
        GameMain.instance.m_RewardBlockDelay = 60 * 2;
    }
    public void CloseRewardBlock() {
        m_isUser = false;
        m_BlockBody.transform.position = m_HidePos;
    }
    /// <summary>
    /// 块被点击
    /// </summary>
    public void BeClicked() {
        GameMain._uiAwardTip.InitInfo(3);
        GameController.instance.GADesignEvent("event_diamond_click");
        m_BoomEffect.Play();
        m_BlockBody.transform.position = m_HidePos;
        // Clearing m_isReady lets Update resume the readiness check.
        m_isReady = false;
        m_isUser = false;
        
    }

    public void BeHit() {
        m_BlockBody.transform.localScale = m_StartSize*0.9f;
        m_HitEffectTime.SetTarget(0.2f);
        m_HitEffectTime.Start();
    }
}
