/*
 * Ticks m_DelayAct each frame once it has been assigned; the view type, slider, image and async
 * operation are only declared here.
 */
using GameBasic;
using UnityEngine;
using UnityEngine.UI;

public class TestLoadScreen : MonoBehaviour
{
    public enum LoadScreenViewType {
        Slider,
        Image,
        SliderAndImage
    }
    public LoadScreenViewType m_LoadScreenViewType;
    public TimedAction m_DelayAct;
    public Slider m_Slider;
    public Image m_Image;

    AsyncOperation asyncOperation;
    void Start()
    {
        
    }

    void Update()
    {
        if (m_DelayAct!=null)
        {
            m_DelayAct.Update();
        }
    }
}
