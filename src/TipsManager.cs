/*
 * Moves and animates the tutorial pointer. StartTips activates it, picks the two-part animation
 * for index 0 or the alternate one otherwise, and sets the target; JustSetTarget changes only the
 * target. Update eases the pointer toward the target. While the pointer is more than 0.8 away,
 * Update rewinds the animation and hides the text and ring objects so they do not show in transit.
 */
using UnityEngine;

public class TipsManager : MonoBehaviour
{
    public Animation m_TipsAnim;
    public int m_AnimIndex;
    bool m_UpdateTarget = false;
    public GameObject m_AnimFangQuan0;
    public GameObject m_AnimFangQuan1;
    public GameObject m_AnimText;
    public GameObject m_AnimQuanQuan;
    public Transform m_TipsObject;
    Vector2 m_TargetPos;
    public float m_FollowSpeed = 5f;
    private void Update()
    {

        // A zero vector counts as no target, so a pointer aimed exactly at the origin never moves.
        if ((Vector2)m_TipsObject.position != m_TargetPos&&m_TargetPos!=Vector2.zero)
        {
            if (Vector2.Distance((Vector2)m_TipsObject.position, m_TargetPos)>0.8f)
            {
                m_TipsAnim.Rewind();
                if (m_AnimText.activeSelf)
                {
                    m_AnimText.SetActive(false);

                }
                if (m_AnimQuanQuan.activeSelf)
                {
                    m_AnimQuanQuan.SetActive(false);

                }

            }
            // Covers a fraction m_FollowSpeed × deltaTime of the remaining distance each frame,
            // for example 5 × 0.016 = 0.08, so it slows near the target. Lerp clamps the fraction,
            // so a product of 1 or more jumps straight there.
            m_TipsObject.position =Vector2.Lerp( (Vector2)m_TipsObject.position, m_TargetPos, m_FollowSpeed* Time.deltaTime);
        }



    }
    public void StartTips(Vector2 targetpos, int animindex = 0) {
        m_AnimIndex = animindex;
        if (!m_TipsObject.gameObject.activeSelf)
        {
            m_TipsObject.gameObject.SetActive(true);
        }

        if (animindex == 0)
        {
            if (!m_AnimFangQuan0.activeSelf)
            {
                m_AnimFangQuan0.SetActive(true);
            }

            if (!m_AnimFangQuan1.activeSelf)
            {
                m_AnimFangQuan1.SetActive(true);
            }
            m_TipsAnim.Play("TipsAnimation");
        }
        else {
            if (m_AnimFangQuan0.activeSelf)
            {
                m_AnimFangQuan0.SetActive(false);

            }

            if (m_AnimFangQuan1.activeSelf)
            {
                m_AnimFangQuan1.SetActive(false);

            }
            // The alternate animation starts unless it is already playing.
            if (!m_TipsAnim.IsPlaying("TipsAnimation_1"))
            {
                m_TipsAnim.Play("TipsAnimation_1");

            }

        }
        m_TargetPos = targetpos;
    }

    public void JustSetTarget(Vector2 targetpos) {
        m_TargetPos = targetpos;
    }
    public void CloseTips() {
        m_TipsObject.gameObject.SetActive(false);
    }
}
