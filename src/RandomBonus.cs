/*
 * Pops up a timed speed bonus and shows how much of an active speed boost remains.
 * m_ThreeMinAction calls InitBonusInfo, which logs an appear event, shows the bonus and starts a
 * countdown of 15 that drains fillImage. Update hides the bonus when that countdown ends. In edit
 * test mode the bonus appears whenever the float reward is hidden. Otherwise it needs a level
 * above 18 or a prestige, a loaded screen or video ad, and no float reward on screen. m_UpdateTime
 * refreshes the boost timer display.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomBonus : MonoBehaviour
{
    public Sprite[] bonusSprites;
    public Button m_Button;
    public Image m_Image;
    int index;
    public GameObject m_Bonus;
    public Image fillImage;
    private GameBasic.TimeCounter m_DieTime = new GameBasic.TimeCounter();
    public GameObject m_Time;
    public Image m_TimeImage;
    public Text m_TimeText;
    float timer = 60f;
    float recoverTime = 60f;

    void Awake()
    {

        m_Button.onClick.AddListener(()=> {

            // The click logs the event matching index, then hides the bonus and opens the award
            // tip.
            if (index==2)
            {
                
                GameController.instance.GADesignEvent("event_speed_click");



            }
            else if (index==3)
            {
                GameController.instance.GADesignEvent("event_diamond_click");
            }


            m_Bonus.SetActive(false);
            GameMain._uiAwardTip.InitInfo(2);
        });

        // Start is called again only after a bonus has been shown, so the next interval is timed
        // from that point.
        m_ThreeMinAction = new GameBasic.TimedAction( () =>
        {
            if (GameController.instance.m_EditTest && !GameMain.uiMain.m_FloatReward.gameObject.activeSelf)
            {
                InitBonusInfo();
                m_ThreeMinAction.Start();
                return;
            }

            if (UserData.instance.level > 18 ||UserData.instance.GetPrestigeCount()>0)
            {
                if (UnityADSClass.m_Instance.m_HasScreenADS || UnityADSClass.m_Instance.m_HasVideoADS)
                {
                    if (!GameMain.uiMain.m_FloatReward.gameObject.activeSelf)
                    {

                        InitBonusInfo();
                        m_ThreeMinAction.Start();
                    }


                }

            }









        }, 80f,1f, null, null);



        m_UpdateTime = new GameBasic.TimedAction(() => {
            if (UserData.instance.SpeedDoubleTime > 0f)
            {
                if (!m_Time.activeSelf)
                {
                    m_Time.SetActive(true);
                }

                // stSpeedTime keeps the largest remaining time seen during the current boost, and
                // the fill is the remaining time over that peak. For example, a boost of 120 with
                // 30 left fills 0.25, and a top-up raises the peak.
                if (stSpeedTime<UserData.instance.SpeedDoubleTime)
                {
                    stSpeedTime = UserData.instance.SpeedDoubleTime;
                }
                m_TimeText.text = GameMain.instance.FloatInMS(UserData.instance.SpeedDoubleTime);
                m_TimeImage.fillAmount = UserData.instance.SpeedDoubleTime / stSpeedTime;
            }
            else
            {
                if (m_Time.activeSelf)
                {
                    m_Time.SetActive(false);
                    // Cleared only when the timer hides, so the next boost sets a new peak.
                    stSpeedTime = 0f;
                }
            }
        }, 1f, 1f, null, null);

    }

    private float stSpeedTime;
    GameBasic.TimedAction m_ThreeMinAction;
    GameBasic.TimedAction m_UpdateTime;
    public void InitBonusInfo()
    {
        int type = 0;

        if (type==0)
        {
            GameController.instance.GADesignEvent("event_speed_appear");
        }
        else if (type==1)
        {
            GameController.instance.GADesignEvent("event_diamond_appear");

        }


        // An index of 2 makes a click log the speed event, matching the type 0 appear event above.
        index = 2;
        m_Image.sprite = bonusSprites[type];
        m_Image.SetNativeSize();
        m_Bonus.SetActive(true);



        m_DieTime.SetTarget(15f);
        m_DieTime.Start();


    }
    void Update()
    {
        if (m_DieTime.HasTarget() && !m_DieTime.ReachTarget())
        {
            m_DieTime.Update();

            fillImage.fillAmount = Mathf.Lerp(1f, 0f, m_DieTime.Completion);
        }

        if (m_DieTime.HasTarget()&&m_DieTime.ReachTarget())
        {
            // On expiry the bonus is hidden and the countdown is parked with a zero target.
            m_Bonus.SetActive(false);
            m_DieTime.SetTarget(0f);
            m_DieTime.Start();
        }




        if (m_ThreeMinAction != null)
        {
            m_ThreeMinAction.Update();


        }

        if (m_UpdateTime!=null)
        {
            m_UpdateTime.Update();
        }



    }

}
