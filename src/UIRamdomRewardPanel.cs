/*
 * Bonus reward popup that shows a gold amount and offers either a plain collect or an ad-backed,
 * multiplied collect. Awake caches user data and wires the close, collect and ad buttons. It also
 * builds a TimedAction that keeps the ad button's label and interactability in step with video-ad
 * availability. Update drives that action and spins the gold background. OnEnable recomputes the
 * shown amount from the world's current ball damage each time the popup opens. Both reward paths
 * call BonusReward and then hide the popup: collect passes 1, and the ad button passes an entry of
 * m_RewardIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBasic;

public class UIRamdomRewardPanel : MonoBehaviour
{
    /// <summary> 
    /// Center
    /// </summary>
    [Header("Center")]
    public Transform m_GoldBackground;
    public Text m_AsetText;
    public Text m_AddGoldText;
    public Button m_CloseButton;
    public Button m_PlayADSButton;
    public Text m_PlayADSBut_Text;
    public Button collectButton;
    public Text collectText;
    /// <summary> 
    /// Num
    /// </summary>
    [Header("Num")]
    public float m_AddGold;
    public int m_AddGoldIndex;
    UserData userdata;
    TimedAction m_UpdateTime;
    /// <summary> 
    /// MTOP
    /// </summary>
    [Space(20)]
    [Header("MTOP")]
    int[] m_RewardIndex = { 2, 3, 4, 5, 6, 8 };

    private void OnEnable()
    {
        m_AsetText.text = GameMain.instance.GetGameLanguageText("YouGet");
        m_PlayADSBut_Text.text = "×" + m_RewardIndex[userdata.GetPrestigeCount()];

        collectText.text = GameMain.instance.GetGameLanguageText("BonusCollectText");

        m_AsetText.font = GameMain.uiMain.ChangeFont();
        m_PlayADSBut_Text.font = GameMain.uiMain.ChangeFont();
        collectText.font = GameMain.uiMain.ChangeFont();

        m_AddGold = GameMain.worldRoot.StatisticsBallDamage();
        m_AddGoldIndex = GameMain.worldRoot.totalDamageIndex;

        // The shown amount is damage × 300 × (1 + currentMultiple). For example, damage 2 with
        // multiple 1 gives 1200 before AsForFloat normalizes it against the index. The matching
        // index is read from MathfForIndex right after the call.
        m_AddGold = MathfExpand.AsForFloat(m_AddGold * 300 * (1 + userdata.currentMultiple), m_AddGoldIndex);
        m_AddGoldIndex = MathfExpand.MathfForIndex;
        m_AddGoldText.text = GameMain.instance.GetCompanyStr(m_AddGold, m_AddGoldIndex);
    }

    // Start is called before the first frame update
    void Awake()
    {
        // userdata is set here because Awake runs before OnEnable, and OnEnable reads the prestige
        // count from it.
        userdata = UserData.instance;
        m_CloseButton.onClick.AddListener(delegate ()
        {
            GameController.instance.GADesignEvent("Bonus_close", -1);
            gameObject.SetActive(false);
        });
        collectButton.onClick.AddListener(delegate ()
        {
            GameController.instance.GADesignEvent("Bonus_collect_click_behave", -1);
            // Collect tries an interstitial, and either outcome grants the same ×1 reward and
            // hides the popup; only the analytics event differs.
            UnityADSClass.m_Instance.NewShowInteritals(delegate ()
            {
                GameController.instance.GADesignEvent("Bonus_collect_click : ADSType-" + 1, -1);
                UnityADSClass.m_Instance.BonusReward(1);
                gameObject.SetActive(false);
            }, delegate ()
            {
                GameController.instance.GADesignEvent("Bonus_collect_click : ADSType-NoAD", -1);
                UnityADSClass.m_Instance.BonusReward(1);
                gameObject.SetActive(false);
            });
        });
        m_PlayADSButton.onClick.AddListener(delegate ()
        {
            GameController.instance.GADesignEvent("Bonus_adclick_behave", -1);
            GameController.instance.GADesignEvent("Bonus_adclick_behave :" + userdata.GetPrestigeCount(), -1);
            // ADSType keeps the value returned by the call, and the success callback later reads
            // it for its analytics event. The middle argument is left null.
            ADSType = UnityADSClass.m_Instance.ShowVedioOrInteritals(delegate ()
            {
                GameController.instance.GADesignEvent("Bonus_adclick : ADSType-" + ADSType, -1);
                UnityADSClass.m_Instance.BonusReward(m_RewardIndex[userdata.GetPrestigeCount()]);
                gameObject.SetActive(false);
            }, null, delegate ()
            {
                GameController.instance.GADesignEvent("Bonus_adclick : ADSType-NoAD", -1);
                UnityADSClass.m_Instance.BonusReward(m_RewardIndex[userdata.GetPrestigeCount()]);
                gameObject.SetActive(false);
            });
        });
        // Driven from Update. While no video ad is loaded, the button shows the loading text and
        // cannot be pressed.
        m_UpdateTime = new TimedAction(delegate ()
        {
            if (UnityADSClass.m_Instance.m_HasVideoADS)
            {
                m_PlayADSBut_Text.text = "×" + m_RewardIndex[userdata.GetPrestigeCount()];
            }
            else
            {
                m_PlayADSBut_Text.text = GameMain.instance.GetGameLanguageText("LoadText");
            }
            m_PlayADSButton.interactable = UnityADSClass.m_Instance.m_HasVideoADS;
        }, 1, 1);
    }

    int ADSType;

    // Update is called once per frame
    void Update()
    {
        // Spins the background 10 degrees per second around z; deltaTime keeps the speed
        // independent of frame rate.
        m_GoldBackground.Rotate(0, 0, Time.deltaTime * -10);

        if (m_UpdateTime!=null)
        {
            m_UpdateTime.Update();
        }
    }
}
