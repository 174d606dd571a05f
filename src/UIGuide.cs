/*
 * Drives a first-run tutorial that highlights one button at a time: collect gold, level up, a
 * target in the world, then a buff button. Progress is kept in UserData.adoptTipsIndex. Each
 * button handler advances it, hides its own button and points m_Tips at the next target. Meanwhile
 * m_GuideTimeAct, ticked from Update, checks the index and reopens the matching step. The four
 * action delegates must be assigned before their buttons are clicked, because the handlers invoke
 * them without a null check.
 */
using GameBasic;
using UnityEngine;
using UnityEngine.UI;

public class UIGuide : MonoBehaviour
{
    public GameObject m_Panel;
    public RectTransform m_TopPanel;
    public RectTransform m_BottomPanel;
    public TipsManager m_Tips;
    public Button m_CollectButton;
    public Text m_COllectBut_Text;
    public Button m_GainButton;
    public Text m_GainBut_Text;
    public Button m_LevelUpButton;
    public Text m_TapUpText;
    public Button m_GainBuffButton;

    public System.Action m_CollectAct;
    public System.Action m_GainAct;
    public System.Action m_LevelUpAct;
    public System.Action m_BuffAct;

    private TimedAction m_GuideTimeAct;
    private UserData userdata;
    


    void Awake()
    {
        userdata = UserData.instance;
        // Applied once in Awake, so these shifts are relative to the prefab layout and are not
        // repeated on later enables.
        if (GameMain.instance.m_ResLvingPowerType == ResolvingPowerType.GooglePixel
            || GameMain.instance.m_ResLvingPowerType == ResolvingPowerType.AndroidAllScreen
            || GameMain.instance.m_ResLvingPowerType == ResolvingPowerType.AndroidPot2)
        {
            m_LevelUpButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_LevelUpButton.GetComponent<RectTransform>().anchoredPosition.x, m_LevelUpButton.GetComponent<RectTransform>().anchoredPosition.y + 25);
            m_GainBuffButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_GainBuffButton.GetComponent<RectTransform>().anchoredPosition.x, m_GainBuffButton.GetComponent<RectTransform>().anchoredPosition.y + 25);

            m_TopPanel.anchoredPosition = new Vector2(m_TopPanel.anchoredPosition.x, m_TopPanel.anchoredPosition.y - 50);
            m_TopPanel.sizeDelta = new Vector2(m_TopPanel.sizeDelta.x, m_TopPanel.sizeDelta.y + 100);
            m_BottomPanel.anchoredPosition = new Vector2(m_BottomPanel.anchoredPosition.x, m_BottomPanel.anchoredPosition.y + 25);
            m_BottomPanel.sizeDelta = new Vector2(m_BottomPanel.sizeDelta.x, m_BottomPanel.sizeDelta.y + 50);
        }
    }

    void OnEnable()
    {
        // Every enable starts with all four guide buttons hidden; they reappear only through
        // OpenTipsButton.
        m_CollectButton.gameObject.SetActive(false);
        m_GainButton.gameObject.SetActive(false);
        m_LevelUpButton.gameObject.SetActive(false);
        m_GainBuffButton.gameObject.SetActive(false);
        m_TapUpText.text = GameMain.instance.GetGameLanguageText("TapHere");
        m_TapUpText.font = GameMain.uiMain.ChangeFont();
        m_COllectBut_Text.text = GameMain.instance.GetGameLanguageText("Collect");
        m_COllectBut_Text.font = GameMain.uiMain.ChangeFont();

    }
    void Start()
    {
        m_CollectButton.onClick.AddListener(() =>
        {
            // Collecting moves the tutorial to the level-up step: the index goes up by one and the
            // tip arrow is placed on the level-up button.
            m_CollectAct();
            m_CollectButton.gameObject.SetActive(false);
            OpenTipsButton(2);
            m_Tips.StartTips(m_LevelUpButton.transform.position,0);
            userdata.adoptTipsIndex++;
        });

        m_GainButton.onClick.AddListener(() =>
        {
            // Unlike the other handlers, Gain leaves adoptTipsIndex unchanged; it only reveals the
            // buff button and moves the tip to it.
            m_GainAct();
            m_GainButton.gameObject.SetActive(false);
            OpenTipsButton(3);
            m_Tips.StartTips(m_GainBuffButton.transform.position,0);
        });

        m_LevelUpButton.onClick.AddListener(() =>
        {
            m_LevelUpAct();
            m_Panel.SetActive(false);
            m_LevelUpButton.gameObject.SetActive(false);
            userdata.adoptTipsIndex++;
            m_Tips.StartTips(GameMain.worldRoot.GetLifeSquarePos(), 1);
        });

        m_GainBuffButton.onClick.AddListener(() =>
        {
            // The buff step ends the guided sequence: the guide panel and the tip are closed and
            // adoptTips is cleared.
            m_BuffAct();
            m_Panel.SetActive(false);
            m_GainBuffButton.gameObject.SetActive(false);
            userdata.adoptTipsIndex++;
            userdata.adoptTips = false;
            m_Tips.CloseTips();
        });


        m_GuideTimeAct = new TimedAction(() =>
        {
            // Rebuilds the current step from the saved index. Step 1 shows collect, step 2 shows
            // level-up, and step 3 points the tip at the life square, each only from level 2 on.
            if (userdata.level >= 2 && userdata.adoptTipsIndex == 1)
            {
                OpenTipsButton(0);
                m_Tips.StartTips(m_CollectButton.transform.position,0);
            }

            if (userdata.level >= 2 && userdata.adoptTipsIndex == 2)
            {
                OpenTipsButton(2);
                m_Tips.StartTips(m_LevelUpButton.transform.position, 0);
            }

            if (userdata.level >= 2 && userdata.adoptTipsIndex == 3)
            {
                m_Tips.StartTips(GameMain.worldRoot.GetLifeSquarePos(), 1);
            }

            // Index 4 sends a tutorial-complete message to the Android side and moves the index to
            // 5, so the message is sent only once.
            if (userdata.adoptTipsIndex == 4)
            {
                UnityADSClass.m_Instance.ToAndroidMessage("{\"type\":\"trutorial\",\"success\": 1}");
                userdata.adoptTipsIndex++;
                userdata.adoptTips = false;
            }
            // While the tip is in animation mode 1, m_AnimText and m_AnimQuanQuan are forced
            // visible if they were turned off.
            if (m_Tips.m_AnimIndex == 1)
            {
                if (!m_Tips.m_AnimText.activeSelf)
                {
                    m_Tips.m_AnimText.SetActive(true);
                }
                if (!m_Tips.m_AnimQuanQuan.activeSelf)
                {
                    m_Tips.m_AnimQuanQuan.SetActive(true);
                }
            }
        }, 0f, 1f);
    }

    void Update()
    {
        if(m_GuideTimeAct != null)
        {
            m_GuideTimeAct.Update();
        }
    }

    /// <summary>
    /// Always shows the guide panel, then reveals one button by step number. The gain button
    /// appears only when m_BottomToggleIndex is not 0, and the buff button only when it is 0.
    /// </summary>
    public void OpenTipsButton(int index) //index=即将打开的BUTTON对应的第几个引导
    {
        m_Panel.SetActive(true);

        switch (index)
        {
            case 0:
                m_CollectButton.gameObject.SetActive(true);
                // The collect label gets a second line showing the current gold, formatted with
                // the current gold index.
                m_COllectBut_Text.text = GameMain.instance.GetGameLanguageText("Collect") + "\n" + GameMain.instance.GetCompanyStr(GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex);
                break;
            case 1:
                m_GainButton.gameObject.SetActive(GameMain.uiMain.m_BottomToggleIndex == 0 ? false : true);
                m_GainBut_Text.text = GameMain.instance.GetGameLanguageText("Gain");
                break;
            case 2:
                m_LevelUpButton.gameObject.SetActive(true);
                break;
            case 3:
                m_GainBuffButton.gameObject.SetActive(GameMain.uiMain.m_BottomToggleIndex == 0 ? true : false);
                break;
        }
    }
}
