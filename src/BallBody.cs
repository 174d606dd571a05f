/*
 * Runs a ball's lifetime. Start sets speed from the ball data, doubled while SpeedDoubleTime is
 * positive. For regular balls it also adds a trail. It then launches the ball and turns on
 * auto-shoot when AutoATKTime remains. UpdateBallInfo copies level, damage and cost from UserData
 * and grows them one step. Update either plays the new-game shrink toward the screen centre, or
 * respawns the ball at the origin when the countdown of 8, restarted by block hits in BallParent,
 * runs out.
 */
using System;
using GameBasic;
using UnityEngine;

public class BallBody : BallParent
{
    private Vector2 m_BallPos = Vector2.zero;

    [Header("Individual")]
    private float _BallSize;

    private TrailRenderer m_BallEffect;

    //New Game Effect
    [Header("Is NewGameEffect")]
    public bool m_NewGameEffect;

    TimeCounter m_LerpTime = new TimeCounter();
    Vector3 oneSetPos;
    Vector3 oneSetSize;
    /// <summary>
    /// Screen centre read in Start; the new-game effect pulls the ball here and destroys it once it
    /// is within 0.1 units.
    /// </summary>
    Vector3 m_Center;


    void Start()
    {
        SetTimerTarget(0);

        if (_CCollider == null && _IsBigBall == false)
            _CCollider = transform.GetComponent<CircleCollider2D>();

        if (_IsBigBall)
        {
            if (UserData.instance.SpeedDoubleTime > 0)
                _Force = GameResInfo.instance.BigBallBodyData[_BallID].speed * 2;
            else
                _Force = GameResInfo.instance.BigBallBodyData[_BallID].speed;
        }
        else
        {
            if (UserData.instance.SpeedDoubleTime > 0)
                _Force = GameResInfo.instance.BallBodyData[_BallID].speed * 2;
            else
                _Force = GameResInfo.instance.BallBodyData[_BallID].speed;

            // IDs without a trail prefab get no trail; the instance draws at sorting order −1 as a
            // child of the ball.
            m_BallEffect = Resources.Load<TrailRenderer>("Prefabs/BallTrail/trail_Rocket_" + (_BallID));
            if (m_BallEffect != null)
            {
                TrailRenderer oneTrail = Instantiate(m_BallEffect, transform.position, transform.rotation);
                oneTrail.sortingOrder = -1;
                oneTrail.transform.parent = transform;
                oneTrail.transform.localScale = Vector3.one;
            }
        }

        // Must come after the _Force assignment, since the launch direction is scaled by it.
        AutoSetVelocity();


        AutoShoot(UserData.instance.AutoATKTime > 0);

        m_Center = GameMain.uiMain._ScreenCenter.position;
    }

    public void UpdateBallInfo()
    {
        _Level = UserData.instance.currentBallLevel[_BallID];

        _Damage = UserData.instance.currentBallDamage[_BallID];
        _DamageIndex = UserData.instance.currentBallDamageIndex[_BallID];
        _Cost = UserData.instance.currentBallCost[_BallID];
        _CostIndex = UserData.instance.currentBallCostIndex[_BallID];

        // Balls 2–5 at level 1 start from a fixed cost pair, which still gets the 1.1 growth
        // below, e.g. ID 3: 1.8 × 1.1 = 1.98.
        if (_BallID >= 2 && _BallID < 6 && UserData.instance.currentBallLevel[_BallID] == 1)
        {
            switch (_BallID)
            {
                case 2:
                    _Cost = 300;
                    _CostIndex = 0;
                    break;
                case 3:
                    _Cost = 1.8f;
                    _CostIndex = 1;
                    break;
                case 4:
                    _Cost = 10.8f;
                    _CostIndex = 1;
                    break;
                case 5:
                    _Cost = 64.8f;
                    _CostIndex = 1;
                    break;
                default:
                    break;
            }
        }

        if (_BallID == 1)
        {
            if (_Level <= 62)
            {
                _Damage = _Level;
            }
            else
            {
                _Damage *= Mathf.Exp(0.0675f);
                _DamageIndex = MathfExpand.GetIndex(_Damage, _DamageIndex);
                _Damage = MathfExpand.AsFloat(_Damage);
            }
            // Levels 1–3 rebuild cost from the formula; from level 2 it is then multiplied by
            // e^0.0953 ≈ 1.1, so level 2 gives 9.0939 × e^0.1906 ≈ 11.00, then ≈ 12.10. Level 1
            // ends at 0 because the else branch overwrites the formula.
            if (_Level <= 3)
            {
                _Cost = 9.0939f * Mathf.Exp(_Level * 0.0953f);
            }
            if (_Level >= 2)
            {
                _Cost *= Mathf.Exp(0.0953f);
                _CostIndex = MathfExpand.GetIndex(_Cost, _CostIndex);
                _Cost = MathfExpand.AsFloat(_Cost);
            }
            else
            {
                _Cost = 0;
            } 
        }
        else
        {
            // GetIndex reads the grown value before AsFloat rewrites it, so this order must stay.
            _Damage *= 1.07f;
            _DamageIndex = MathfExpand.GetIndex(_Damage, _DamageIndex);
            _Damage = MathfExpand.AsFloat(_Damage);
            _Cost *= 1.1f;
            _CostIndex = MathfExpand.GetIndex(_Cost, _CostIndex);
            _Cost = MathfExpand.AsFloat(_Cost);
        }

        _BallSize = GameResInfo.instance.BallBodyData[_BallID].size;
        SetBallSize(_BallSize);
    }

    public void SetBallSize(float size)
    {
        transform.localScale = new Vector3(size, size, 1);
    }

    void Update()
    {
        if (m_NewGameEffect)
        {
            // Physics and collider are switched off so the ball stops bouncing and hitting blocks
            // while it is animated by hand, and it drops behind other sprites.
            if (m_LerpTime.HasTarget() == false)
            {
                m_LerpTime.SetTarget(UnityEngine.Random.Range(5f, 10f));
                m_LerpTime.Start();
                _RigidBody.simulated = false;
                _RigidBody.velocity = Vector2.zero;
                _CCollider.enabled = false;
                _Sprite.sortingOrder = -1;
                oneSetPos = transform.position;
                oneSetSize = _Sprite.transform.localScale;
            }

            // Lerps from the current value, not the saved start, by a growing fraction, so each
            // frame closes a larger share of the remaining gap.
            if (m_LerpTime.HasTarget() && !m_LerpTime.ReachTarget())
            {
                m_LerpTime.Update();
                _Sprite.color = Color.Lerp(_Sprite.color, Color.gray, m_LerpTime.Completion);
                _Sprite.transform.localScale = Vector2.Lerp(_Sprite.transform.localScale, Vector2.zero, m_LerpTime.Completion);
                transform.position = Vector2.Lerp(transform.position, m_Center, m_LerpTime.Completion);
            }

            if (m_LerpTime.HasTarget() && m_LerpTime.ReachTarget())
            {
                SetTimerTarget(0f);
            }

            if (Vector2.Distance(transform.position, m_Center) < 0.1f)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            if (m_Timer.HasTarget() && !m_Timer.ReachTarget())
            {
                m_Timer.Update();
            }

            // Reached when the countdown of 8, restarted by each block hit, runs out without
            // another hit.
            if (m_Timer.HasTarget() && m_Timer.ReachTarget())
            {
                SetTimerTarget(0f);
                transform.position = Vector2.zero;
                AutoSetVelocity();
            }
        }

        // The auto-shoot action advances only when ticked here, in either mode.
        if (m_AutoShootTimed != null)
        {
            m_AutoShootTimed.Update();
        }
    }

    void FixedUpdate()
    {
        _Sprite.transform.up = _RigidBody.velocity;
    }

    public void AutoShoot(bool onoff)
    {
        if (onoff)
        {
            // Each firing aims this ball at the life square, marks it click-hit, deals it
            // HitCast(1) directly and moves the auto-attack marker onto it. Passing false clears
            // the action so Update stops ticking it.
            m_AutoShootTimed = new TimedAction(() =>
            {
                TargetShoot(GameMain.worldRoot.GetLifeSquarePos());
                GameMain.worldRoot.GetLifeSquare().m_IsClickHit = true;
                GameMain.worldRoot.GetLifeSquare().HitCast(1);
                GameMain.worldRoot.m_AutoATKObj.transform.position = GameMain.worldRoot.GetLifeSquarePos();
            }, 0.1f, 0.1f);
        }
        else
        {
            m_AutoShootTimed = null;
        }
    }
}
