/*
 * Boots the game and holds shared services. Awake registers the singleton, starts analytics and,
 * when no GameMain exists yet, sets up saving and resources before creating it. Start tags the
 * player as new or returning by date, resets the daily ad counters and loads the texture atlas.
 * Update can average frame timings into an FPS message for the main UI, and the other methods wrap
 * analytics events, a reachability check and atlas sprite lookups.
 */
using UnityEngine;
using System;
public class GameController : MonoBehaviour
{
    public static GameController instance;


    public Purchaser m_Purchaser;
    public bool m_EditTest;
    public AudioSource m_AudioSource;
    /// <summary>
    /// 当前网络时间
    /// </summary>
    public DateTime m_NetWorkeTime;
    string m_NetWorkeTimeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";
    [Header("PPTextureManage")]
    public CommonWorkFlow.PPTextureManage m_PPTextureManage;


    [Header("UnityADS")]
    public UnityADSClass m_ADSClass;



    [Header("Canvas")]
    public Canvas m_MainCanvas;

    #region Test FPS
    [Header("FPS")]
    public bool m_ShowFPS;
    private int count;
    float deltaTime = 0f;
    public float showTime = 1f;
    #endregion


    UserData userdata;
    public GameLanguage m_CurrentGameLanguage = GameLanguage.En;
    private void Awake()
    {
        // Only the first instance becomes the singleton; later ones are neither assigned nor
        // destroyed.
        if (instance == null)
        {
            instance = this;
        }

        //初始化打点sdk
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Android");

        // Runs only while GameMain.instance is null, so persistence and resources are set up
        // before the GameMain object is created.
        if (GameMain.instance == null)
        {
            //初始化存档系统
            GamePersist.Init();

            //初始化资源库
            GameResInfo.Init();

            new GameObject("GameMain", typeof(GameMain));
        }
        Application.targetFrameRate = 60;

        // Gets the current Android activity through Unity's Java bridge and calls its IsReay
        // method.
        AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

        unityActivity.Call("IsReay");
    }

    void Start()
    {
        userdata = UserData.instance;

        // Splits the time's default string on whitespace and keeps the first token, the date part,
        // so the checks below compare whole calendar days.
        string nowtime = GameBasic.TimeOut.GetNowChinaTime().ToString().Split()[0];
        DeBug.LogError("Now ChinaTime : " + nowtime + "_____UserSaveTime : " + userdata.m_FirstGameTime);
        // A first-play date equal to today tags the player NewType for analytics; any other value,
        // including an unset one, gives OldType.
        if (string.Equals(userdata.m_FirstGameTime, nowtime))
        {

            GameAnalyticsSDK.GameAnalytics.SetCustomDimension01("NewType");
            DeBug.LogError("NewType");
        }
        else
        {

            GameAnalyticsSDK.GameAnalytics.SetCustomDimension01("OldType");
            DeBug.LogError("OldType");
        }

        string temptime = userdata.version.Split()[0];
        DeBug.LogError("TempUserTime" + temptime + "___Now ChinaTime : " + nowtime);
        // When the saved version date is not today, the no-ads offer is re-enabled and the ad
        // counter goes back to zero, which gives a once-a-day reset.
        if (!string.Equals(temptime, nowtime))
        {
            UserData.instance.m_CanApperNoADS = true;
            UserData.instance.m_PlayADSCount = 0;

        }



        GameAnalyticsSDK.GameAnalytics.Initialize();
        m_PPTextureManage.LoadAtlasSprite("Textures/Packer");
    }

    void Update()
    {
        if (m_ShowFPS == true)
        {
            count++;
            deltaTime += Time.deltaTime;
            if (deltaTime >= showTime)//每showTime秒输出一次  
            {
                // Averages over the whole window: for example, 60 frames in 1.0 s gives 60 FPS and
                // about 16.7 ms per frame.
                float fps = count / deltaTime;
                float ms = deltaTime * 1000 / count;
                string fpsMsg = string.Format("Delay：{0:0.0} ms; FPS: {1:0.}", ms, fps);
                count = 0;
                deltaTime = 0f;

                // The counters reset even when there is no UI to show the message, so that
                // window's reading is dropped.
                if (GameMain.instance != null)
                {
                    if (GameMain.uiMain != null)
                    {
                        GameMain.uiMain.m_FPSPanle.text = fpsMsg;
                    }
                }
            }
        }
    }

    public void GADesignEvent(string Label, float value = -1)
    {
        // -1 marks "no value", so a real value of -1 is sent as a value-less event.
        if (value != -1)
        {
            DeBug.LogError("GameAnalytics DesignEvent___" + Label + "___Value___" + value);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(Label, value);
        }
        else
        {
            DeBug.LogError("GameAnalytics DesignEvent___" + Label);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(Label);
        }

    }


    #region IOS or Andriod 是否存在网路
    /// <summary>  
    /// 网路是否存在  
    /// </summary>   
    public bool NotNetWork()
    {
        // Returns true when there is no connectivity, so the result reads as a negative test.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Both sprite helpers look the name up under a fixed atlas path through the PPTextureManage
    /// component set in the inspector.
    /// </summary>
    public Sprite GetBoosters_Shop_Setting_Sprite(string spritename)
    {
        return m_PPTextureManage.LoadAtlasSprite("Textures/Packer/Boosters_Shop_SettingImage", spritename);
    }

    public Sprite GetBall_Prestige_Sprite(string spritename)
    {

        return m_PPTextureManage.LoadAtlasSprite("Textures/Packer/RocketPacker", spritename);
    }


    #endregion
}
