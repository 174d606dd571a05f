/*
 * Spins a loading icon while waiting up to m_Duration for a rewarded video. While the counter
 * runs, the first frame an ad is available hides the mask and shows the ad with the success and
 * failure callbacks. If the counter completes first, the failure callback runs and the mask hides.
 * SetDuration starts the wait and must be called each time the mask is shown.
 */
using GameBasic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;



public class UIADSLoadingMask : MonoBehaviour
{
    public UnityEngine.Events.UnityAction m_LoadSuccessCallBack;
    public UnityEngine.Events.UnityAction m_LoadFailureCallBack;
    public float m_Duration;
    public float m_RotaSpeed;
    public Transform m_LoadImage;
    private TimeCounter m_LoadTime = new TimeCounter();

    public void SetDuration() {
        m_LoadTime.SetTarget(m_Duration);
        m_LoadTime.Start();
    }


    private void Update()
    {
        // The negative angle turns the icon clockwise about the view axis, and scaling by
        // deltaTime makes m_RotaSpeed degrees per second.
        m_LoadImage.Rotate(Vector3.forward, -m_RotaSpeed*Time.deltaTime);
        if (m_LoadTime.HasTarget() && !m_LoadTime.ReachTarget())
        {
            m_LoadTime.Update();

            if (UnityADSClass.m_Instance.m_HasVideoADS)
            {
                gameObject.SetActive(false);

                UnityADSClass.m_Instance.NewShowVideoADS(m_LoadSuccessCallBack, null, m_LoadFailureCallBack);
            }


        }

        if (m_LoadTime.ReachTarget())
        {

            if (m_LoadFailureCallBack!=null)
            {
                m_LoadFailureCallBack();
            }

            gameObject.SetActive(false);

        }


    }




}
