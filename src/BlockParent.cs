/*
 * Runs a breakable block's look: a grow-in when it appears, a short shrink-and-recover pulse when
 * hit, its hit-point text, and a burst effect when it is switched off. One TimeCounter, m_Time,
 * drives both animations. m_IsBirth picks the scale that Update lerps from, and on completion the
 * scale snaps to startSize and the counter is parked with a zero target. ReSetAtb and
 * SwitchSquaer(true) reload hit points from UserData and restart the grow-in. PlayAnimation starts
 * a hit pulse only when no animation is flagged and the block is alive.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockParent : MonoBehaviour
{
    public Color m_StartColor = Color.red;
    public Color m_EndColor = Color.green;
    public BlockParent m_BlockBody;
    public bool m_IsBoss;
    public AnimationCurve m_DmageCurve;

    public Color m_FontStartColor;
    public Color m_TipsColor;
    public SpriteRenderer m_SpriteRenderer;
    public CircleCollider2D m_CCollider;
    public TextMesh _HPText;
    public float _StartHP;
    public int _StartHPIndex;
    public float _CurrentHP;
    public int _CurrentHPIndex;
    public bool _IsDie;
    public ParticleSystem _SquareBoomEffect;
    public Vector3 startSize;
    private GameBasic.TimeCounter m_Time = new GameBasic.TimeCounter();
    public GameBasic.TimeCounter HitDelay = new GameBasic.TimeCounter();

    public bool m_IsPlay;
    public bool m_IsBirth;
    public bool m_IsTipsSquaer;
    [Header("ClickHitEffect")]
    public bool m_IsClickHit;
    public ParticleSystem m_ClickHitEffect;
    public ParticleSystem m_ClickHitEffectHOT;
    public UserData userdata;
    /// <summary>
    /// Uses the body's collider when none is assigned, then starts the 0.3 grow-in. startSize is
    /// captured here, before Update changes the sprite scale, so every later lerp aims at the
    /// prefab scale.
    /// </summary>
    void Awake() {

        userdata = UserData.instance;
		if (m_CCollider==null)
		{
            m_CCollider = m_BlockBody.transform.GetComponent<CircleCollider2D>();
        }

        SetTimerTarget(0.3f);
        m_IsPlay = true;
        m_IsBirth = true;
        _StartHP = _CurrentHP;
        _StartHPIndex = _CurrentHPIndex;
        _CurrentHPIndex = userdata.currentSquareHPIndex;
        startSize = m_SpriteRenderer.transform.localScale;

        ColorHSV.m_StartColor = m_StartColor;
        ColorHSV.m_EndColor = m_EndColor;
        ColorHSV.StartHSV();
        HitDelay.Start();

    }

    public void SetTimerTarget(float target) {
        m_Time.SetTarget(target);
        m_Time.Start();
    }
    /// <summary>
    /// Copies the current hit points and index from UserData. At level 2 only the current value
    /// gets 30 more, so a start of 100 gives 130 current against a start of 100.
    /// </summary>
    public void ReSetStartHP() {
        _StartHP = userdata.currentSquareHP;
        _StartHPIndex = userdata.currentSquareHPIndex;
        _CurrentHP = _StartHP;
        _CurrentHPIndex = _StartHPIndex;
        if (userdata.level == 2)
        {
            _CurrentHP = _CurrentHP+30;
        }
    }

    public void SetStartColor() {
        m_SpriteRenderer.color = m_StartColor;
    }

    public void ReSetAtb() {

        SetTimerTarget(0.3f);
        m_IsPlay = true;
        m_IsBirth = true;
        ReSetStartHP();
        SetStartColor();
        _HPText.text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
    }

    void Update()
    {
        if (HitDelay.HasTarget()&&!HitDelay.ReachTarget())
        {
            HitDelay.Update();
        }
        if (HitDelay.HasTarget()&&HitDelay.ReachTarget())
        {
            HitDelay.SetTarget(0f);
            HitDelay.Start();
        }
        if (m_Time.HasTarget() && !m_Time.ReachTarget())
        {
            m_Time.Update();
            // During birth the scale grows from zero; on a hit it runs from 90% back to full. For
            // example, a start scale of 1 at completion 0.5 gives 0.95.
            m_SpriteRenderer.transform.localScale = Vector3.Lerp(m_IsBirth ? Vector3.zero : startSize * 0.9f, startSize, m_Time.Completion);
        }
        // Both cases end exactly at startSize; only the hit case restores the font colour that
        // PlayAnimation turned white.
        if (m_Time.HasTarget()&&m_Time.ReachTarget())
        {
            if (m_IsBirth)
            {
                m_SpriteRenderer.transform.localScale = startSize;
                m_IsBirth = false;
            }
            else {
                m_SpriteRenderer.transform.localScale = startSize;
                _HPText.color = m_FontStartColor;
            }

            m_IsPlay = false;
            // Parks the counter with a zero target once the animation has finished, the same reset
            // used by CheckDie.
            SetTimerTarget(0f);
        }



    }

    /// <summary>
    /// 切换方块显示
    /// </summary>
    public void SwitchSquaer(bool onoff, bool canplay = false)
    {
        if (onoff)
        {
            SetTimerTarget(0.3f);
            m_IsPlay = true;
            m_IsBirth = true;
            ReSetStartHP();
            SetStartColor();
            _HPText.text = GameMain.instance.GetCompanyStr(_CurrentHP, _CurrentHPIndex);
        }
        m_SpriteRenderer.enabled = onoff;
        m_CCollider.enabled = onoff;
        _HPText.gameObject.SetActive(onoff);
        // The burst only plays when hiding with canplay set, so a plain hide shows no effect.
        if (!onoff)
        {
            if (canplay)
            {
                _SquareBoomEffect.gameObject.SetActive(true);
                _SquareBoomEffect.Play();
            }

        }

    }
    /// <summary>
    /// 死亡不刷新模型大小
    /// </summary>
    public void CheckDie() {

        // For a dead block, cancels any running animation and leaves it at full scale with the
        // normal font colour rather than mid-pulse.
        if (_IsDie)
        {
            m_IsPlay = false;
            m_SpriteRenderer.transform.localScale = startSize;
            _HPText.color = m_FontStartColor;
            SetTimerTarget(0f);
        }
    }

    /// <summary>
    /// 被球碰撞
    /// </summary>
    public virtual void HitCast (object[] massage) {

    }

    /// <summary>
    /// 播放动画（控制播放的时间）
    /// </summary>
    public void PlayAnimation(float time)
    {
        // Acts only when no animation is flagged and the block is alive. m_IsPlay is raised only
        // while m_IsBirth is still set, so ordinary hit pulses leave it false and a later hit can
        // restart the pulse before it ends.
        if (m_IsPlay == false && !_IsDie)
        {
            _HPText.color = Color.white;
            SetTimerTarget(time);
            if (m_IsBirth)
            {
                m_IsPlay = true;
            }
        }
    }
}
