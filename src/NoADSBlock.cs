/*
 * Shows or hides a physics block by moving it rather than deactivating it. It starts far
 * off-screen; opening places it at the origin and logs an event, and both calls stop its motion.
 */
using UnityEngine;

public class NoADSBlock : MonoBehaviour
{
    public Rigidbody2D m_Rigid;
    public ParticleSystem m_HitEffect;
    void Awake()
    {
        CloseBlock();
    }
    public void OpenBlock() {
        transform.position = Vector2.zero;
        m_Rigid.velocity = Vector2.zero;
        GameController.instance.GADesignEvent("noADSball_appear");
    }

    public void CloseBlock() {
        transform.position = Vector2.one * 5000;
        m_Rigid.velocity = Vector2.zero;
    }
}
