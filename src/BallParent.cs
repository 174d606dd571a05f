/*
 * Shared ball physics and hit handling. Awake caches components and, for big balls, the damage
 * radius, with the blast collider shrunk to 0. Damage and cost are each a float plus an index,
 * exposed through properties that subclasses fill. On every collision the ball either damages
 * blocks, pokes the reward or no-ads block, or counts a miss that eventually aims it at a target.
 * Its speed is then forced back to _Force.
 */
using System;
using GameBasic;
using UnityEngine;

public class BallParent : MonoBehaviour
{
    [Header("Attribute")]
    public int _Level = 1;
    private float _damage = 1;
    private int _damageindex;

    private float _cost = 1;
    private int _costindex;

    public int _BallID;
    public bool _IsBigBall;

    [Header("Component")]
    public Rigidbody2D _RigidBody;
    public SpriteRenderer _Sprite;
    public CircleCollider2D _CCollider;
    public CircleCollider2D _CTCollider;
    public float _Force;
    public float Radius;
    public Transform m_TarGet;

    float thisx;
    float thisy;
    Vector2 _CurrentDir;
    private int _NotHitCount = 0;

    [NonSerialized]
    public Collision2D _HitOther;
    [NonSerialized]
    public TimedAction m_AutoShootTimed;

    /// <summary>
    /// Countdown restarted with 8 on each block hit; both subclasses respawn the ball when it
    /// completes.
    /// </summary>
    public TimeCounter m_Timer = new TimeCounter();
    object[] massage = new object[2];

    Vector2 radiusDistance;
    float distance;


    public float _Damage
    {
        set { _damage = value; }
        get { return _damage; }
    }
    public int _DamageIndex
    {
        set { _damageindex = value; }
        get { return _damageindex; }
    }

    public float _Cost
    {
        set { _cost = value; }
        get { return _cost; }
    }
    public int _CostIndex
    {
        set { _costindex = value; }
        get { return _costindex; }
    }



    private void Awake()
    {
        if (_RigidBody == null)
            _RigidBody = GetComponent<Rigidbody2D>();

        if (_CCollider == null)
            _CCollider = GetComponent<CircleCollider2D>();

        if (_Sprite == null)
            _Sprite = GetComponent<SpriteRenderer>();

        if (_IsBigBall)
        {
            Radius = GameResInfo.instance.BigBallBodyData[_BallID].damageRadius;

            if (_CTCollider == null)
            {
                // The second CircleCollider2D is the blast collider; BigBallBody.Start later sets
                // its radius.
                _CTCollider = GetComponents<CircleCollider2D>()[1];
                _CTCollider.radius = 0;
            }
        }

        SetTimerTarget(0f);
    }

    public void SetTimerTarget(float target)
    {
        m_Timer.SetTarget(target);
        m_Timer.Start();
    }

    public void AutoSetVelocity()
    {
        thisx = transform.position.x;
        thisy = transform.position.y;
        // The random point lies within 1 unit of the ball but is normalized as a position, so the
        // direction points away from the world origin: at (3, 0) it is near +x. Only near the
        // origin is the direction fully random.
        _CurrentDir = new Vector2(UnityEngine.Random.Range(thisx - 1f, thisx + 1f), UnityEngine.Random.Range(thisy - 1f, thisy + 1f));
        _CurrentDir = _CurrentDir.normalized;
        _RigidBody.velocity = _CurrentDir * _Force;
    }

    //Check Ball Velocity , if < 0.1f or -0.1f reset velocity
    public void ReSetVelocity()
    {
        if (CheckVelocityZero())
        {
            AutoSetVelocity();
        }
    }

    public bool CheckVelocity()
    {
        if (_RigidBody.velocity.x < 0.2f && _RigidBody.velocity.x > -0.2f) return true;
        if (_RigidBody.velocity.y < 0.2f && _RigidBody.velocity.y > -0.2f) return true;
        return false;
    }

    public bool CheckVelocityZero()
    {
        // True if either axis is below 0.1, so a fast ball moving almost straight, e.g. with
        // velocity (5, 0.05), also gets relaunched.
        if (_RigidBody.velocity.x < 0.1f && _RigidBody.velocity.x > -0.1f) return true;
        if (_RigidBody.velocity.y < 0.1f && _RigidBody.velocity.y > -0.1f) return true;
        return false;
    }

    void TargetShoot()
    {
        Vector3 postarget = GetOneTarget() - this.transform.position;
        postarget = postarget.normalized;
        _RigidBody.velocity = postarget * _Force;
    }

    public void TargetShoot(Vector3 targetpos)
    {
        Vector3 postarget = targetpos - this.transform.position;
        postarget = postarget.normalized;
        _RigidBody.velocity = postarget * _Force;
    }

    Vector3 GetOneTarget()
    {
        // Boss levels aim at the boss; otherwise the first live square in list order is used. With
        // none, the ball's own position gives a zero direction, which the collision handler then
        // relaunches.
        if (UserData.instance.m_IsBossLevel)
            return GameMain.worldRoot.m_BossBlock.transform.position;

        for (int i = 0; i < GameMain.worldRoot._squareParent.Count; i++)
        {
            if (!GameMain.worldRoot._squareParent[i]._IsDie)
            {
                return GameMain.worldRoot._squareParent[i].transform.position;
            }
        }
        return this.transform.position;
    }

    #region
    void OnCollisionEnter2D(Collision2D other)
    {
        _HitOther = other;
        if (other.gameObject.layer == 10 || other.gameObject.layer == 12 || other.gameObject.layer == 14)
        {
            // Any block-like hit restarts the respawn countdown.
            SetTimerTarget(8f);

            // These early returns skip the speed renormalization at the end.
            if (other.gameObject.layer == 14 && other.transform.GetComponent<NoADSBlock>() != null)
            {
                other.transform.GetComponent<NoADSBlock>().m_HitEffect.Play();
                _NotHitCount++;
                return;
            }
            else if (other.gameObject.layer == 12)
            {
                GameMain.worldRoot.m_RewardBlock.BeHit();
                _NotHitCount++;
                return;
            }
            else
            {
                // Layer 10, and layer-14 objects without NoADSBlock, are treated as BlockBody.
                other.transform.GetComponent<BlockBody>().HitCast(_damage, _damageindex);

                if (_IsBigBall)
                {
                    // Big balls also hit every other live square, passing the blast radius and the
                    // distance to the square's parent to TirggerCastAge. The collided square is
                    // skipped because it was already hit above.
                    for (int i = 0; i < GameMain.worldRoot._squareParent.Count; i++)
                    {
                        if (!GameMain.worldRoot._squareParent[i]._IsDie)
                        {
                            radiusDistance = transform.position - GameMain.worldRoot._squareParent[i].transform.position;
                            distance = Vector2.Distance((transform.position), (GameMain.worldRoot._squareParent[i].transform.parent.position));
                            if (_HitOther.collider != GameMain.worldRoot._squareParent[i].m_CCollider)
                                GameMain.worldRoot._squareParent[i].TirggerCastAge(_damage, _damageindex, Radius, distance);
                        }
                    }
                }
                else
                    AutoSetVelocity();
            }
        }
        else
        {
            _NotHitCount++;
            // The threshold is rerolled on each miss, between 4 and 8, because the integer Range
            // excludes 9.
            if (_NotHitCount >= UnityEngine.Random.Range(4, 9))
            {
                TargetShoot();
                _NotHitCount = 0;
            }
        }

        //check momentum
        _RigidBody.velocity = _RigidBody.velocity.normalized * _Force;
        // Bounces keep the speed at exactly _Force; after that, a near-axis or zero velocity is
        // replaced by a fresh launch.
        ReSetVelocity();
    }
    #endregion
}
