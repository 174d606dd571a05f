/*
 * Offers a bonus button on each enable with a counter target of 15. It drains m_BonusSlider from
 * full to empty over that time and hides itself when time runs out. Clicking logs an event, parks
 * the counter, opens the reward panel and hides the pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatReward : MonoBehaviour
{
    public Image m_BonusSlider;
    public Button m_RewardButton;
    private GameBasic.TimeCounter m_DieTime = new GameBasic.TimeCounter();


    private void OnEnable()
    {
        m_DieTime.SetTarget(15f);
        m_DieTime.Start();
    }
    private void Start()
    {
        m_RewardButton.onClick.AddListener(() => {
            GameController.instance.GADesignEvent("Bonus_click");
            m_DieTime.SetTarget(0f);
            m_DieTime.Start();
            GameMain.uiMain.m_RewardPanel.gameObject.SetActive(true);
            this.gameObject.SetActive(false);



        });

    }

    private void Update()
    {
        if (m_DieTime.HasTarget() && !m_DieTime.ReachTarget()) {
            m_DieTime.Update();
            // Fill equals 1 minus completion; for example, a completion of 0.25 leaves 0.75.
            m_BonusSlider.fillAmount = Mathf.Lerp(1f, 0f, m_DieTime.Completion); 
        }

        if (m_DieTime.HasTarget()&&m_DieTime.ReachTarget()) {
            this.gameObject.SetActive(false);
        }

    }
}
