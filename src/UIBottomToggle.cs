/*
 * Builds the bottom tab bar from the children of a ToggleGroup, using each child's position as its
 * tab index. Start colours each tab's label (_StartColor when on, _TargetColor otherwise), sets
 * its localized text and font, and adds a change listener. When a tab turns on, the listener asks
 * the UI to open the bottom panel at the active tab's index and recolours every tab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameBasic;

public class UIBottomToggle : MonoBehaviour
{
    public ToggleGroup _ToggleGroup;
    private Image _SettingImage;
    public Color _StartColor;
    public Color _TargetColor;

    List<Toggle> _ToggleList = new List<Toggle>();
    List<Text> _ToggleLabel = new List<Text>();

    /// <summary>
    /// Exposes the tab toggles in child order; Start replaces the list with a new one.
    /// </summary>
    public List<Toggle> m_ToogleList
    {
        get { return _ToggleList; }
        set { _ToggleList = value; }
    }
	void Awake()
    {
        // Falls back to a ToggleGroup on the same object when none is assigned.
        if (_ToggleGroup == null)
        {
            _ToggleGroup = GetComponent<ToggleGroup>();
        }

    }

	// Use this for initialization
	void Start ()
    {
        _ToggleList = new List<Toggle>();

        // 初始化Toggle、Toggle下Background ->Label文字
        for (int i = 0; i < _ToggleGroup.transform.childCount; ++i)
        {
            // Each child must hold a Toggle with a "Background/Label" Text. The child at index 4
            // must also have a "SettingImage".
            _ToggleList.Add(_ToggleGroup.transform.GetChild(i).GetComponent<Toggle>());
            _ToggleLabel.Add(_ToggleList[i].transform.Find("Background/Label").GetComponent<Text>());
            if(i == 4)
            {
                // Set before the colour call just below, which reads it for index 4.
                _SettingImage = _ToggleList[i].transform.Find("SettingImage").GetComponent<Image>();
            }
            if (_ToggleList[i].isOn)
            {
                _ToggleLabel[i].color = _StartColor;
                ChangeSettingImageColor(i, _StartColor);
            }
            else
            {
                _ToggleLabel[i].color = _TargetColor;
                ChangeSettingImageColor(i, _TargetColor);
            }
            _ToggleLabel[i].text = StartGameLanguage(i);
            _ToggleLabel[i].font = GameMain.uiMain.ChangeFont();




            // Toggle OnValueChanged事件
            _ToggleList[i].onValueChanged.AddListener(isOn =>
            {
                ToggleValueChanged(isOn);
            });
        }

    }

    private void ToggleValueChanged(bool isOn)
    {
        // Switching tabs also fires false on the tab turning off; only the true event acts, so the
        // panel opens once.
        if (isOn)
        {
            for (int i = 0; i < _ToggleList.Count; ++i)
            {
                if (_ToggleList[i].isOn)
                {
                    GameMain.uiMain.OpenBottomPanel(i);
                    _ToggleLabel[i].color = _StartColor;
                    ChangeSettingImageColor(i, _StartColor);
                }
                else
                {
                    _ToggleLabel[i].color = _TargetColor;
                    ChangeSettingImageColor(i, _TargetColor);
                }
            }
        }
    }

    private void ChangeSettingImageColor(int index, Color color)
    {
        if(index == 4)
        {
            _SettingImage.color = color;
        }
    }

    /// <summary>
    /// Index 4 and above get an empty label.
    /// </summary>
    private string StartGameLanguage(int index)
    {
        switch (index)
        {
            case 0:
                return GameMain.instance.GetGameLanguageText("Gain");
            case 1:
                return GameMain.instance.GetGameLanguageText("Balls");
            case 2:
                return GameMain.instance.GetGameLanguageText("Prestige");
            case 3:
                return GameMain.instance.GetGameLanguageText("Shop");
            default:
                return string.Empty;
        }
    }

    public void UpdateGameLanguage()
    {
        // Call after a language change to relabel the tabs and reapply the font.
        for (int i = 0; i < _ToggleLabel.Count; ++i)
        {
            _ToggleLabel[i].text = StartGameLanguage(i);
            _ToggleLabel[i].font = GameMain.uiMain.ChangeFont();
        }
    }
}
