/*
 * A gold or diamond fly effect: InitEmit flies it from one point to another on a curve raised by
 * jumpHeight, taking time seconds (divided by MoveSpeed). Its rigidbody is not simulated while it
 * flies; on arrival it parks off the screen at (0, 20), where WorldRoot keeps its flyers, and runs
 * the callback when one is given.
 */
using System;
using UnityEngine;
using GameBasic;

public class BezierBase : MonoBehaviour
{
    public SpriteRenderer m_SR;
    public Sprite m_StartSprite;
    public GameObject m_Trail;
    public Rigidbody2D _Rig2D;
    public float jumpHeight;
    public float MoveSpeed = 1f;

    private Vector2 m_From;
    private Vector2 m_Control;
    private Vector2 m_To;
    private Action m_Callback;
    private TimeCounter m_FlyTime = new TimeCounter();

    public void InitEmit(Vector2 from, Vector2 to, Action callback, float time)
    {
        m_From = from;
        m_To = to;
        m_Control = (from + to) / 2f + new Vector2(0f, jumpHeight);
        m_Callback = callback;
        _Rig2D.simulated = false;
        _Rig2D.velocity = Vector2.zero;
        transform.position = from;
        m_FlyTime.SetTarget(time / MoveSpeed);
        m_FlyTime.Start();
    }

    void Update()
    {
        if (!m_FlyTime.HasTarget())
        {
            return;
        }
        m_FlyTime.Update();
        float t = m_FlyTime.Completion;
        transform.position = (1 - t) * (1 - t) * m_From + 2 * (1 - t) * t * m_Control + t * t * m_To;
        if (m_FlyTime.ReachTarget())
        {
            m_FlyTime.SetTarget(0f);
            transform.position = new Vector2(0f, 20f);
            if (m_Callback != null)
            {
                m_Callback();
            }
        }
    }
}
