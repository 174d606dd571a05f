/*
 * Tooltip that hides by moving its text far off-screen instead of deactivating it. Awake records
 * the text's layout position and hides it. OpenTips fills in localized text for m_LanguageKey and
 * restores that position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISupplyItem : MonoBehaviour
{
    [Space(20)]
    [Header("Text")]
    public RectTransform m_TextObject;
    public Text m_TipsText;
    [Space(20)]
    [Header("DIC Key")]
    public string m_LanguageKey;

    Vector2 m_StartPos;

    void Awake()
    {
        m_StartPos = m_TextObject.anchoredPosition;
        CloseTips();
    }

    public void OpenTips()
    {
        m_TipsText.text = GameMain.instance.GetGameLanguageText(m_LanguageKey);
        m_TipsText.font = GameMain.uiMain.ChangeFont();
        m_TextObject.anchoredPosition = m_StartPos;
    }

    public void CloseTips()
    {
        m_TextObject.anchoredPosition = Vector2.one * 5000;
    }
}
