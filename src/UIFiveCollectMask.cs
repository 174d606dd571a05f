/*
 * Shows a reward popup with a collect button and a five-times collect button, whose gold count
 * animates up from 0 to the given amount over a set time. StartFiveCollectMask opens the popup,
 * localizes the labels, stores the amount and the callbacks, and starts m_LerpTime. Update then
 * reads the timer each frame to redraw the animated value.
 */
using GameBasic;
using UnityEngine;
using UnityEngine.UI;

public class UIFiveCollectMask : MonoBehaviour
{
    [Header("Header")]
    public Text m_AssetText;
    public Text m_GoldText;

    [Header("CollectButton")]
    public Button m_CollectButton;
    public Text m_CollectButton_Text;

    [Header("FiveCollectButton")]
    public Button m_FiveCollectButton;
    public Text m_FiveCollectButton_Text;

    [Header("Action")]
    public UnityEngine.Events.UnityAction m_CollectAction;
    public UnityEngine.Events.UnityAction m_FiveCollectAction;

    [Header("Property")]
    private float m_Gold; //收集总数
    private int m_GoldIndex;
    private float m_CurrentLerpGold;

    [Header("Time")]
    private TimeCounter m_LerpTime = new TimeCounter();


    void Update()
    {
        if(m_LerpTime.HasTarget() && !m_LerpTime.ReachTarget())
        {
            m_LerpTime.Update();
            // The shown amount is the timer's completion fraction times the total, formatted with
            // m_GoldIndex. For example, with gold 1000 a completion of 0.5 shows 500.
            m_CurrentLerpGold = Mathf.Lerp(0, m_Gold, m_LerpTime.Completion);
            m_GoldText.text = GameMain.instance.GetCompanyStr(m_CurrentLerpGold, m_GoldIndex);
        }
    }

    public void StartFiveCollectMask(float gold, int goldindex,UnityEngine.Events.UnityAction collectAct = null, UnityEngine.Events.UnityAction fiveAct = null, float time = 2, bool on = true)
    {
        gameObject.SetActive(on);
        m_CollectButton_Text.text = GameMain.instance.GetGameLanguageText("Collect");
        m_FiveCollectButton_Text.text = GameMain.instance.GetGameLanguageText("Five");
        m_CollectButton_Text.font = GameMain.uiMain.ChangeFont();
        m_FiveCollectButton_Text.font = GameMain.uiMain.ChangeFont();
        m_AssetText.text = GameMain.instance.GetGameLanguageText("YouGet");
        m_AssetText.font = GameMain.uiMain.ChangeFont() ;

        // The five-times button is clickable only if the ad class reports a video ad is ready at
        // the moment the popup opens.
        m_FiveCollectButton.interactable = UnityADSClass.m_Instance.m_HasVideoADS;

        //金币数量
        m_Gold = gold;
        m_GoldIndex = goldindex;
        //显示起始金币数量
        m_CurrentLerpGold = 0;

        m_CollectAction = collectAct;
        m_FiveCollectAction = fiveAct;

        //开启时间
        m_LerpTime.SetTarget(time);
        m_LerpTime.Start();

        // A null callback leaves the button's existing listeners in place, so passing null keeps
        // whatever an earlier call wired up.
        if(m_CollectAction != null)
        {
            m_CollectButton.onClick.RemoveAllListeners();
            m_CollectButton.onClick.AddListener(m_CollectAction);
        }

        if(m_FiveCollectAction != null)
        {
            m_FiveCollectButton.onClick.RemoveAllListeners();
            m_FiveCollectButton.onClick.AddListener(m_FiveCollectAction);
        }

        GameController.instance.GADesignEvent("x5_appear");
    }

}
