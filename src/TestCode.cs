/*
 * Pulses an object's scale in a loop. A delay counter waits, then an animation counter of
 * m_RhythmDelayDuration drives both x and y scale through m_Curve. When that finishes, the delay
 * restarts with m_RhythmDelay. Each finished counter is parked with a zero target before the other
 * starts, so only one phase runs at a time, and the first delay is fixed at 0.1.
 */
using GameBasic;
using UnityEngine;

public class TestCode : MonoBehaviour
{
    [Header("Object")]
    public GameObject m_RhythmObject;
    [Space(20)]
    [Header("Rhythm")]
    [Range(0.01f, 3)]
    public float m_RhythmDelay;

    [Range(0.01f, 3)]
    public float m_RhythmDelayDuration;
    [Space(20)]
    [Header("Curve")]
    public AnimationCurve m_Curve;

    private TimeCounter m_AnimTime = new TimeCounter();

    private TimeCounter m_DelayTime = new TimeCounter();
    void Awake()
    {
    }
    void Start()
    {
        m_DelayTime.SetTarget(.1f);
        m_DelayTime.Start();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_DelayTime.HasTarget() && !m_DelayTime.ReachTarget())
        {
            m_DelayTime.Update();

        }
        if (m_DelayTime.HasTarget() && m_DelayTime.ReachTarget())
        {
            m_DelayTime.SetTarget(0f);
            m_DelayTime.Start();
            m_AnimTime.SetTarget(m_RhythmDelayDuration);
            m_AnimTime.Start();
        }
        if (m_AnimTime.HasTarget() && !m_AnimTime.ReachTarget())
        {
            m_AnimTime.Update();
            // The z scale is forced to 0, which flattens the object to two dimensions.
            m_RhythmObject.transform.localScale = new Vector3(m_Curve.Evaluate(m_AnimTime.Completion), m_Curve.Evaluate(m_AnimTime.Completion), 0f);

        }

        if (m_AnimTime.HasTarget() && m_AnimTime.ReachTarget())
        {
            m_AnimTime.SetTarget(0f);
            m_AnimTime.Start();
            m_DelayTime.SetTarget(m_RhythmDelay);
            m_DelayTime.Start();
        }
    }
}
