/*
 * Runs a star-rating prompt. The player taps a star button, the matching stars light up, and the
 * panel then offers either a store review (five stars) or a feedback sub-panel (fewer stars). Each
 * time the object is enabled, OnEnable resets the texts, fonts, star masks and button visibility,
 * so the panel can be reopened without leftover state. Star listeners are added in Start, each
 * with its own index. The chosen count is kept in m_StarsIndex, which the Continue, Next Time,
 * Close and Send handlers read when they log analytics events. Every exit path hides the whole
 * panel with SetActive(false).
 */
using System;
using GameBasic;
using UnityEngine;
using UnityEngine.UI;

public class UIEvaluatePanel : MonoBehaviour
{
    public Text m_AssetText;
    public Text m_ContentText;
    public Image m_Text_StarsImage;
    public Image m_Text_DiamondImage;
    public Button m_CloseBut;
    public Button m_NextTimeBut;
    public Text m_NextTimeBut_Text;
    public Button m_ContinueBut;
    public Text m_ContinueBut_Text;
    /// <summary>
    /// Ordered star buttons: position i stands for a rating of i + 1, and the entry at index 4 is
    /// the one treated as full marks.
    /// </summary>
    public UIEvaluateStarsButton[] m_StarsArray;
    public RectTransform m_Finger;

    private UIEvaluateStarsButton m_LastStars;
    private Vector2 m_FingerStartPos;
    private TimedAction m_DelayClose;
    /// <summary>
    /// Anchored positions captured in Awake. ImageOffSet always adds its offsets to these saved
    /// values, so repeated calls replace the shift rather than add to it.
    /// </summary>
    private Vector2 m_Text_StarsImagePos;
    private Vector2 m_Text_DiamondImagePos;

    /// <summary>
    /// Number of stars picked, from 1 up to the array length, or 0 when nothing has been chosen
    /// since the last OnEnable. It is included in the close, cancel and send events.
    /// </summary>
    private int m_StarsIndex;
    /// <summary>
    /// While true, star clicks are accepted. It is set on every enable and cleared once five stars
    /// are chosen, which locks the rating in place.
    /// </summary>
    private bool m_ButControl;

    #region SuggestPanel
    [Header("SuggestPanel")]
    public GameObject m_SuggestPanel;
    public Text m_S_AssetText;
    public Text m_InputFieldPlaceholder;
    public Button m_S_CloseButton;
    public Button m_SendButton;
    public Text m_SendButton_Text;
    #endregion

    String GetEnableText()
    {
        return GameMain.instance.GetGameLanguageText("Ask");
    }

    String GetSuggestText()
    {
        return GameMain.instance.GetGameLanguageText("Suggest");
    }

    String GetPlaceholderText()
    {
        return GameMain.instance.GetGameLanguageText("Greatgame");
    }

    String GetSendText()
    {
        return GameMain.instance.GetGameLanguageText("Send");

    }

    void Awake()
    {
        // Next Time and Close log the same three events and then hide the panel without recording
        // a review: a cancel, the star count picked so far (0 if none), and the current game time.
        m_NextTimeBut.onClick.AddListener(() =>
        {
            GameController.instance.GADesignEvent("evaluate_cancel"+" : Level-"+UserData.instance.level);
            GameController.instance.GADesignEvent("evaluate_clickstar"+" : Level-"+UserData.instance.level+" : Stars-"+m_StarsIndex);
            GameController.instance.GADesignEvent("evaluate_clickstar"+" : Level-"+UserData.instance.level+" : gametime",UserData.instance.gameTime);
            gameObject.SetActive(false);
        });
        m_ContinueBut.onClick.AddListener(() =>
        {
            // Only a five-star rating goes to the store page. Any lower rating opens the suggest
            // sub-panel on top, leaving the main panel open behind it.
            if(m_StarsIndex == 5)
            {
                GameController.instance.GADesignEvent("evaluate_confirm"+" : Level-"+UserData.instance.level+" : star-"+ m_StarsIndex);
                GameController.instance.GADesignEvent("evaluate_confirm"+" : Level-"+UserData.instance.level+" : gametime",UserData.instance.gameTime);
                // Stores the current local time as a string and sets the review flag before
                // leaving the app for the store URL.
                UserData.instance.version = DateTime.Now.ToString();
                UserData.instance.InGetEvaluat = true;
                Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
                gameObject.SetActive(false);
            }else
            {
                m_SuggestPanel.SetActive(true);
            }
        });
        m_CloseBut.onClick.AddListener(() =>
        {
            GameController.instance.GADesignEvent("evaluate_cancel"+" : Level-"+UserData.instance.level);
            GameController.instance.GADesignEvent("evaluate_clickstar"+" : Level-"+UserData.instance.level+" : Stars-" + m_StarsIndex);
            GameController.instance.GADesignEvent("evaluate_clickstar"+" : Level-"+UserData.instance.level+" : gametime", UserData.instance.gameTime);
            gameObject.SetActive(false);
        });
        //============ SuggestPanel ===============
        m_SendButton.onClick.AddListener(() =>
        {
            GameController.instance.GADesignEvent("evaluate_suggest_send" + " : Level-" + UserData.instance.level);
            // Sending feedback sets the same InGetEvaluat flag as the store path, then closes the
            // whole panel, not just the sub-panel.
            UserData.instance.InGetEvaluat = true;
            GameController.instance.GADesignEvent("evaluate_clickstar"+" : Level-" + UserData.instance.level + " : Stars-" + m_StarsIndex);
            GameController.instance.GADesignEvent("evaluate_clickstar"+" : Level-" + UserData.instance.level + " : gametime", UserData.instance.gameTime);
            gameObject.SetActive(false);

        });

        m_S_CloseButton.onClick.AddListener(() =>
        {
            GameController.instance.GADesignEvent("evaluate_suggest_closed" + " : Level-" + UserData.instance.level);
            // Hides only the sub-panel, so the player returns to the star panel with the same
            // rating and can pick again.
            m_SuggestPanel.SetActive(false);
        });

        m_LastStars = m_StarsArray[m_StarsArray.Length - 1];
        m_FingerStartPos = m_Finger.transform.position;
        // Captured once here, before any ImageOffSet call can move the images.
        m_Text_StarsImagePos = m_Text_StarsImage.rectTransform.anchoredPosition;
        m_Text_DiamondImagePos = m_Text_DiamondImage.rectTransform.anchoredPosition;

    }

    void Start()
    {
        for(int i=0;i<m_StarsArray.Length;i++)
        {
            // Registering through a helper gives each listener its own copy of i. A lambda written
            // directly in this for loop would capture the single shared loop variable, and every
            // star would report the loop's final value.
            AddStarsButtonOnClick(m_StarsArray[i], i);
        }
    }

    void OnEnable()
    {
        ReStartStarsButton();
    }

    void Update()
    {
        if(m_DelayClose != null)
        {
            m_DelayClose.Update();
        }
    }

    /// <summary>
    /// Reassigns the font returned by ChangeFont to each localized label on the main and suggest
    /// panels, after their texts have been set.
    /// </summary>
    private void UPDAFont()
    {
        m_AssetText.font = GameMain.uiMain.ChangeFont();
        m_ContentText.font = GameMain.uiMain.ChangeFont();
        m_NextTimeBut_Text.font = GameMain.uiMain.ChangeFont();
        m_ContinueBut_Text.font = GameMain.uiMain.ChangeFont();

        m_S_AssetText.font = GameMain.uiMain.ChangeFont();
        m_SendButton_Text.font = GameMain.uiMain.ChangeFont();
    }

    /// <summary>
    /// Returns the panel to its unrated state: localized texts, suggest panel hidden, all star
    /// masks off, and the finger pointer back at the position saved in Awake.
    /// </summary>
    private void ReStartStarsButton()
    {
        m_ButControl = true;

        m_AssetText.text = GameMain.instance.GetGameLanguageText("Evaluate");
        m_ContentText.text = GetEnableText();
        m_NextTimeBut_Text.text = GameMain.instance.GetGameLanguageText("NextTime");
        m_ContinueBut_Text.text = GameMain.instance.GetGameLanguageText("Google");

        m_S_AssetText.text = GameMain.instance.GetGameLanguageText("Evaluate");
        m_SendButton_Text.text = GetSendText();
        UPDAFont();
        m_SuggestPanel.gameObject.SetActive(false);

        m_StarsIndex = 0;
        for(int i=0;i<m_StarsArray.Length;i++)
        {
            m_StarsArray[i].m_StarsMask.gameObject.SetActive(false);
        }

        // Both action buttons stay hidden until StarsButtonOnClick reveals them, so Continue
        // cannot be pressed with a rating of 0.
        m_NextTimeBut.gameObject.SetActive(false);
        m_ContinueBut.gameObject.SetActive(false);
        m_Finger.transform.position = m_FingerStartPos;
        m_InputFieldPlaceholder.text = GetPlaceholderText();

    }

    private void AddStarsButtonOnClick(UIEvaluateStarsButton item, int index)
    {
        item.m_StarsButton.onClick.AddListener(() =>
        {
            StarsButtonOnClick(index);
        });
    }

    /// <summary>
    /// Sets the rating from a zero-based star index and relabels the panel to match. For example,
    /// tapping the third star (index 2) gives m_StarsIndex 3, turns on the masks of stars 0 to 2
    /// and turns off the rest. Tapping the fifth star (index 4) switches Continue to the store
    /// label, moves the finger pointer and locks out further taps.
    /// </summary>
    private void StarsButtonOnClick(int index)
    {
        if(!m_ButControl)
        {
            return;
        }
        m_StarsIndex = index + 1;
        m_DelayClose = null;

        for(int i=0;i<m_StarsArray.Length;i++)
        {
            if(i<(index+1))
            {
                // A mask is toggled only when its state differs, so stars that are already lit are
                // left untouched.
                if(!m_StarsArray[i].m_StarsMask.gameObject.activeSelf)
                {
                    m_StarsArray[i].m_StarsMask.gameObject.SetActive(true);
                }
            }else
            {
                if (m_StarsArray[i].m_StarsMask.gameObject.activeSelf)
                {
                    m_StarsArray[i].m_StarsMask.gameObject.SetActive(false);
                }
            }
        }

        m_NextTimeBut.gameObject.SetActive(true);
        m_ContinueBut.gameObject.SetActive(true);

        if(index == 4)
        {
            m_ContentText.text =GameMain.instance.GetGameLanguageText("EvaluationText");
            m_ContinueBut_Text.text = "GOOGLE PLAY";
            m_ButControl = false;
            m_Finger.anchoredPosition = new Vector2(-50, 50);
        }else
        {
            m_ContentText.text = GameMain.instance.GetGameLanguageText("EvaluationTextN");
            m_ContinueBut_Text.text = GetSuggestText();
            // For ratings below five, English and Hk keep both images at their saved positions.
            // Every other language shifts the diamond image 150 units right of its saved x.
            if (GameMain.instance._CurrentGameLanguage == GameLanguage.En || GameMain.instance._CurrentGameLanguage == GameLanguage.Hk)
            {
                ImageOffSet(0, 0, 0, 0);
            }
            else
            {
                ImageOffSet(0, 0, 150, 0);
            }
        }
    }

    private void SetImageOffSet()
    {
        if(GameMain.instance._CurrentGameLanguage == GameLanguage.En || GameMain.instance._CurrentGameLanguage== GameLanguage.Hk)
        {
            ImageOffSet(5, 0, 0, 0);
        }else
        {
            ImageOffSet(0, 0, 60, 0);
        }
        CloseImage();
    }
    /// <summary>
    /// Places the stars image and the diamond image at their saved anchored positions plus the
    /// given offsets. Calling it with all four arguments at 0 restores the original layout.
    /// </summary>
    private void ImageOffSet(float SoffsetX = 0, float SoffsetY = 0, float DoffsetX = 0, float DoffSetY = 0)
    {
        Vector2 starsImagePos = m_Text_StarsImagePos;
        Vector2 diamondImagePos = m_Text_DiamondImagePos;
        starsImagePos = new Vector2(starsImagePos.x + SoffsetX, starsImagePos.y + SoffsetY);
        diamondImagePos = new Vector2(diamondImagePos.x + DoffsetX, diamondImagePos.y + DoffSetY);
        m_Text_StarsImage.rectTransform.anchoredPosition = starsImagePos;
        m_Text_DiamondImage.rectTransform.anchoredPosition = diamondImagePos;
    }
    private void OpenImage(int type = 0)
    {
        switch(type)
        {
            case 0:
                m_Text_StarsImage.gameObject.SetActive(true);
                m_Text_DiamondImage.gameObject.SetActive(true);
                break;
            case 1:
                m_Text_StarsImage.gameObject.SetActive(false);
                m_Text_DiamondImage.gameObject.SetActive(true);
                break;
            case 2:
                m_Text_StarsImage.gameObject.SetActive(true);
                m_Text_DiamondImage.gameObject.SetActive(false);
                break;
        }
    }
    private void CloseImage()
    {
        m_Text_StarsImage.gameObject.SetActive(false);
        m_Text_DiamondImage.gameObject.SetActive(false);
    }

}
