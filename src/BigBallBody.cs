/*
 * Big-ball variant. Start finds the body and blast colliders and attaches the per-ID effect. It
 * sizes the blast collider and Radius from BigBallBodyData, sets speed (doubled while
 * SpeedDoubleTime is positive) and launches the ball. UpdateBigBallInfo grows the stored damage
 * and cost one step. Update respawns the ball at the origin when the countdown restarted by block
 * hits runs out.
 */
using UnityEngine;

public class BigBallBody : BallParent
{
    [Header("Individual")]
    public float _BallSize;

    private GameObject _BigBallEffect;
    void Start()
    {
        SetTimerTarget(0f);

        // Needs at least two CircleCollider2D components: index 0 is the body and index 1 the
        // blast area.
        if (_CCollider == null)
            _CCollider = transform.GetComponents<CircleCollider2D>()[0];

        if (_CTCollider == null)
            _CTCollider = transform.GetComponents<CircleCollider2D>()[1];

        if (_IsBigBall)
        {
            _BigBallEffect = Resources.Load<GameObject>("Prefabs/BigBallEffect/BigBallEffect_" + (_BallID));
            GameObject oneEffect = Instantiate(_BigBallEffect, transform.position, transform.rotation);
            oneEffect.transform.parent = transform;
            oneEffect.transform.localScale = Vector3.one;
            // Radius feeds the splash damage in BallParent's collision handler.
            _CTCollider.radius = GameResInfo.instance.BigBallBodyData[_BallID].damageRadius;
            Radius = GameResInfo.instance.BigBallBodyData[_BallID].damageRadius;

        }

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
        }

        AutoSetVelocity();
    }

    public void UpdateBigBallInfo()
    {
        _Level = UserData.instance.currentBigBallLevel[_BallID];
        _Damage = UserData.instance.currentBigBallDamage[_BallID];
        _DamageIndex = UserData.instance.currentBigBallDamageIndex[_BallID];
        _Cost = UserData.instance.currentBigBallCost[_BallID];
        _CostIndex = UserData.instance.currentBigBallCostIndex[_BallID];

        // Damage grows 11% and cost 15% per call, e.g. damage 10 becomes 11.1; GetIndex runs
        // before AsFloat rewrites each value.
        _Damage *= 1.11f;
        _DamageIndex = MathfExpand.GetIndex(_Damage, _DamageIndex);
        _Damage = MathfExpand.AsFloat(_Damage);
        _Cost *= 1.15f;
        _CostIndex = MathfExpand.GetIndex(_Cost, _CostIndex);
        _Cost = MathfExpand.AsFloat(_Cost);

        _BallSize = GameResInfo.instance.BigBallBodyData[_BallID].size;
        SetBallSize(_BallSize);
    }
    void Update()
    {
        if (m_Timer.HasTarget() && !m_Timer.ReachTarget())
        {
            m_Timer.Update();
        }

        // Relaunch from the origin after the countdown ends without a block hit.
        if (m_Timer.HasTarget() && m_Timer.ReachTarget())
        {
            SetTimerTarget(0f);
            transform.position = Vector2.zero;
            AutoSetVelocity();
        }
    }

    public void SetBallSize(float size)
    {
        transform.localScale = new Vector3(size, size, 1);
    }

    void FixedUpdate()
    {
        // Points the sprite along the velocity.
        _Sprite.transform.up = _RigidBody.velocity;
    }
}
