/*
 * Drives one entry in the bottom panels. _TypeID selects the panel: 0 boosters, 1 balls, 2 big
 * balls, 3 shop, 4 settings. StartItemComponent stores the type and ID and lays the entry out for
 * that panel. Start wires the ad buttons only for ball types, so the type must be set before Unity
 * calls Start. Pointer-down and pointer-up events share one TimeCounter with Update. A press held
 * for 0.5 s buys ball levels with gold. A release restarts the counter as a scale-back effect.
 * When gold is short, a release can instead offer an ad-funded free level-up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameBasic;

public class UIBottomPanelItem : MonoBehaviour
{
    /// <summary>
    /// Panel type, 0 to 4 as handled in StartItemComponent; Start, Update and the pointer handlers
    /// all branch on it.
    /// </summary>
    public int _TypeID;
    /// <summary>
    /// Index of this entry within its panel; for ball types it also indexes the UserData cost,
    /// level and unlock lists.
    /// </summary>
    public int _ItemID;

    [Header("Button Sprite")]
    [Header("RedButtonSpriteState")]
    public SpriteState m_RedButtonSpriteState;
    [Header("GreenButtonSpriteState")]
    public SpriteState m_GreenButtonSpriteState;
    [Space(20)]
    [Header("Component")]
    public RectTransform _Rect;

    public Image _BackBackGround;

    public Text _ItemNameText;
    public Text _ItemLevelText;

    public RectTransform m_ItemBackGround;
    public Image _ItemImage;
    public Text _ItemDamageText;

    [Header("DamageText DisPlay Color")]
    public Color _StartColor;
    public Color m_TextColor;
    [Header("Bottom Button")]
    public Button m_ItemButton;
    public Text m_ItemBut_Text;
    public Image m_ItemBut_LevelUpImage;
    public Image m_ItemBut_ADSImage;
    public Image m_ItemBut_DiamondImage;
    public Dropdown _DropDown;
    [Header("Shop Extra")]
    public GameObject m_Extra;
    public Text m_ExtraText;

    [Header("Free Mask")]
    public GameObject _FreeMask;
    public Text _FreeText;
    public Button _FreeButton;
    public Text _FreeButton_Text;
    public Animation _FreeButAnim;
    /// <summary>
    /// True while this entry shows the ad-funded free level-up offer; the pointer-up handler sets
    /// it and BallFreeLevelUp clears it.
    /// </summary>
    public bool _IsFree;

    /// <summary>
    /// Shared by the pointer handlers and Update: a target of 0.5 s marks either a hold-to-buy or
    /// the release scale effect.
    /// </summary>
    TimeCounter m_Timer = new TimeCounter();
    UserData userdata = UserData.instance;

    // 是否按下效果
    private bool m_IsDownEffect;

    // 是否正在游玩中
    private bool m_Playing;

    // 是否按鈕被按下
    private bool m_IsDown;


    [Space(20)]
    [Header("FreeUnlockButton")]
    public Button m_FreeUnlockButton;
    public Text m_FreeUnlockButton_Text;

    [Space(10)]
    [Header("SupplyTank")]
    public Sprite m_StarSprite;
    public Sprite m_StarCloseSprite;
    public GameObject m_StarListObj;

    [Space(10)]
    [Header("What Mask")]
    public GameObject m_WhatMask;
    public GameObject m_BigBallEffect;

    [Space(10)]
    [Header("DIY")]
    [Header("Size")]
    public Vector2 m_BoostersImageSize;
    public Vector2 m_Ball_PrestigeImageSize;
    public Vector2 m_ShopImageSize;
    public Vector2 m_SettingImageSize;
    [Header("OffSet")]
    public Vector2 m_BoostersImageOffSet;
    public Vector2 m_Ball_PrestigeImageOffSet;
    public Vector2 m_ShopImageOffSet;
    public Vector2 m_SettingImageOffSet;
    public List<Image> m_StarList = new List<Image>();
    void Start()
    {
        // Ball entry 1 gets the "Tips" tag on its button.
        if (_TypeID == 1 && _ItemID == 1)
        {
            m_ItemButton.gameObject.tag = "Tips";
        }

        if (_TypeID == 1 || _TypeID == 2)
        {
            // 球免費升級按鈕
            _FreeButton.onClick.AddListener(() =>
            {
                if (_IsFree)
                {
                    GameController.instance.GADesignEvent("adlvup_click_behave");
                    _FreeButton.gameObject.SetActive(false);

                    int ADSType = 0;
                    // The third callback is the no-ad path and grants the same reward. The lambda
                    // captures the ADSType variable itself, so it logs whatever value the call has
                    // returned by the time the callback runs.
                    ADSType = UnityADSClass.m_Instance.ShowVedioOrInteritals(() =>
                    {
                        BallFreeLevelUp();
                        GameController.instance.GADesignEvent("adlvup_click : ADSType-" + ADSType);
                    }, null, () =>
                    {
                        BallFreeLevelUp();
                        GameController.instance.GADesignEvent("adlvup_click : ADSType-NoAD");
                    });
                }
            });

            // 解鎖免費按鈕
            m_FreeUnlockButton.onClick.AddListener(() =>
            {
                GameController.instance.GADesignEvent("adunlock_click_behave:" + _ItemID);

                int ADSType = 0;
                // Same pattern as the free level-up: the unlock happens whether an ad was shown or
                // not.
                ADSType = UnityADSClass.m_Instance.ShowVedioOrInteritals(() =>
                {
                    GameController.instance.GADesignEvent("adunlock_click:ADSType-" + ADSType);
                    FreeUnlockBall(_ItemID);
                }, null, () =>
                {
                    GameController.instance.GADesignEvent("adunlock_click:ADSType-NoAD");
                    FreeUnlockBall(_ItemID);
                });
            });
        }
    }

    // 切換紅色按鈕狀態
    public void ChangeInRedButton()
    {
        // Shows the pressed sprite as the idle image and installs the full sprite-state set, so
        // the button's states stay consistent with the chosen colour.
        m_ItemButton.GetComponent<Image>().sprite = m_RedButtonSpriteState.pressedSprite;
        m_ItemButton.spriteState = m_RedButtonSpriteState;
    }

    // 切換綠色按鈕狀態
    public void ChangeInGreenButton()
    {
        m_ItemButton.GetComponent<Image>().sprite = m_GreenButtonSpriteState.pressedSprite;
        m_ItemButton.spriteState = m_GreenButtonSpriteState;
    }

    // 開啟免費解鎖按鈕
    public void OpenFreeUnlockButton(bool onoff)
    {
        // The "appear" analytics event fires only when the button goes from hidden to shown, not
        // on repeat calls with true.
        if (m_FreeUnlockButton.gameObject.activeSelf != onoff)
        {
            if (onoff)
            {
                GameController.instance.GADesignEvent("adunlock_appear:" + _ItemID);
            }
            m_FreeUnlockButton.gameObject.SetActive(onoff);
        }

        // The label is refreshed on every call, including hide calls, so it follows language
        // changes.
        m_FreeUnlockButton_Text.text = GameMain.instance.GetGameLanguageText("UnlockText");
    }

    // 開啟免費解鎖球
    public void FreeUnlockBall(int index)
    {
        // Builds a new ball from the GameMain prefab and copies speed, damage, cost and their
        // index parts from BallBodyData[index]. It then mirrors the values into the world ball
        // list and UserData.
        BallBody ball = GameObject.Instantiate(GameMain.instance._BallBody, Vector3.zero, Quaternion.identity);
        ball.transform.parent = GameMain.worldRoot._BallList.transform;
        ball._Sprite.sprite = GameMain.uiMain.GetBallPanel().GetBallSprite(index);
        ball._BallID = index;
        ball._Force = GameResInfo.instance.BallBodyData[index].speed;
        ball._Damage = GameResInfo.instance.BallBodyData[index].damage;
        ball._DamageIndex = GameResInfo.instance.BallBodyData[index].damageindex;
        ball._Cost = GameResInfo.instance.BallBodyData[index].cost;
        ball._CostIndex = GameResInfo.instance.BallBodyData[index].costindex;
        ball.UpdateBallInfo();
        GameMain.worldRoot._CurrentBallList[index] = ball;
        userdata.currentBallDamage[index] = ball._Damage;
        userdata.currentBallDamageIndex[index] = ball._DamageIndex;
        userdata.currentBallCost[index] = ball._Cost;
        userdata.currentBallCostIndex[index] = ball._CostIndex;
        // In unlockBall, true means still locked, so false marks this ball as owned; Update and
        // the pointer-up handler return early while it is true.
        userdata.unlockBall[index] = false;

        m_ItemBut_LevelUpImage.sprite = GameMain.uiMain.GetBallPanel()._LevelUpImage;
        m_ItemBut_LevelUpImage.color = GameMain.uiMain.GetBallPanel().m_YellowColor;
        m_ItemBut_Text.color = Color.white;

        _ItemLevelText.gameObject.SetActive(true);
        _ItemLevelText.text = "Level" + userdata.currentBallLevel[index];

        _ItemDamageText.color = _StartColor;
        _ItemDamageText.text = GameMain.instance.GetCompanyStr(userdata.currentBallDamage[index], userdata.currentBallDamageIndex[index]);
        m_ItemBut_Text.text = GameMain.instance.GetCompanyStr(userdata.BallDiscountCost(index), userdata.BallDiscountCostIndex(index));
        OpenFreeUnlockButton(false);
        // After a prestige, picks the next entry to offer a free unlock. The last unlocked index
        // wins. Example: with 5 balls where 1 and 2 are unlocked, i=2 points at item 3. If ball 4
        // is unlocked, the result is null.
        if (userdata.GetPrestigeCount() > 0)
        {
            for (int i = 1; i < userdata.unlockBall.Count; ++i)
            {
                if (userdata.unlockBall[i] == true)
                    continue;

                if (i + 1 < userdata.unlockBall.Count)
                {
                    GameMain.uiMain.m_FreeUnlockBallItem = GameMain.uiMain.GetBallPanel().m_ItemList[i + 1];
                }
                else
                {
                    GameMain.uiMain.m_FreeUnlockBallItem = null;
                }
            }
        }

        // 強制小球升級文字
        if(index == 1 && userdata.currentBallLevel[index] == 1)
        {
            _FreeText.text = GameMain.instance.GetGameLanguageText("TouchToUpgrade");
        }

        // Saves progress before refreshing the panel and top bar.
        userdata.SaveAsync();
        GameMain.uiMain.GetBallPanel().NewUpdateBallItemInfo();
        GameMain.uiMain.UpdateTopPanelInfo();
    }

    // 開啟What Mask
    public void OpenWhatMask()
    {
        // The mask and the big-ball effect are kept mutually exclusive; m_BigBallEffect may be
        // left unassigned.
        if (!m_WhatMask.activeSelf)
        {
            m_WhatMask.SetActive(true);
        }

        if (m_BigBallEffect != null && m_BigBallEffect.activeSelf)
        {
            m_BigBallEffect.SetActive(false);
        }
    }

    // 關閉What Mask
    public void CloseWhatMask()
    {
        if (m_WhatMask.activeSelf)
        {
            m_WhatMask.SetActive(false);
        }

        if (m_BigBallEffect != null && !m_BigBallEffect.activeSelf)
        {
            m_BigBallEffect.SetActive(true);
        }
    }
    /// Method
    // 開始item本身
    public void StartItemComponent(int type, int id)
    {
        // Must run before Start, since Start reads these two fields to decide which listeners to
        // add.
        _TypeID = type;
        _ItemID = id;

        // Only ball types keep the level, damage and level-up widgets; every other type hides them
        // here.
        if(_TypeID != 1 && _TypeID != 2)
        {
            _ItemLevelText.gameObject.SetActive(false);
            _ItemDamageText.gameObject.SetActive(false);
            m_ItemBut_LevelUpImage.gameObject.SetActive(false);
        }

        switch (_TypeID)
        {
            case 0:
                // 數值、暫停、商城
                if (_ItemID > 3)
                {
                    m_ItemBackGround.sizeDelta = m_BoostersImageSize;
                    // The offset is added, not assigned, so calling this method twice on the same
                    // entry shifts the background twice.
                    m_ItemBackGround.anchoredPosition += m_BoostersImageOffSet;
                    m_ItemBut_DiamondImage.gameObject.SetActive(true);
                    RectTransform tmpRect = m_ItemBut_Text.GetComponent<RectTransform>();
                    // Zeroes the button label's x position so it sits centred once the diamond
                    // icon is shown; shop and settings entries do the same.
                    tmpRect.anchoredPosition = new Vector2(0, tmpRect.anchoredPosition.y);
                    m_ItemBut_Text.GetComponent<RectTransform>().anchoredPosition = tmpRect.anchoredPosition;
                }
                else
                {
                    m_ItemBackGround.sizeDelta = m_BoostersImageSize;
                    m_ItemBackGround.anchoredPosition += m_BoostersImageOffSet;
                    _ItemDamageText.color = _StartColor;
                    if (_ItemID == 3)
                    {
                        m_ItemBut_LevelUpImage.gameObject.SetActive(true);
                    }
                    else
                    {
                        // 調整自動測試(倍率)，圖片大小
                        if (_ItemID == 0)
                        {
                            // Entry 0's icon is narrowed by 30 units, keeping its height.
                            _ItemImage.rectTransform.sizeDelta = new Vector2(_ItemImage.rectTransform.sizeDelta.x - 30f, _ItemImage.rectTransform.sizeDelta.y);
                            _ItemDamageText.color = _StartColor;
                        }
                        // Boosters 0 to 2 show the ad icon on their button, and booster 3 shows
                        // the level-up icon.
                        m_ItemBut_ADSImage.gameObject.SetActive(true);
                    }
                }
                if(_ItemID != 2)
                {
                    _ItemDamageText.gameObject.SetActive(true);
                }
                // This final colour overrides the _StartColor set in the branches above for every
                // type-0 entry.
                _ItemDamageText.color = m_TextColor;
                break;
            case 1:
                // 球
                m_ItemBackGround.sizeDelta = m_Ball_PrestigeImageSize;
                m_ItemBackGround.anchoredPosition += m_Ball_PrestigeImageOffSet;
                // Ball entry 0 shows a star row and level instead of damage; it cannot be bought,
                // since Update and the pointer-up handler return early for it.
                if (_ItemID == 0)
                {
                    _ItemDamageText.gameObject.SetActive(false);
                    m_StarListObj.SetActive(true);
                    _ItemLevelText.gameObject.SetActive(true);
                }
                break;
            case 2:
                // 大球
                m_ItemBackGround.sizeDelta = m_Ball_PrestigeImageSize;
                m_ItemBackGround.anchoredPosition += m_Ball_PrestigeImageOffSet;
                break;
            case 3:
                // 商城Stone
                m_ItemBackGround.sizeDelta = m_ShopImageSize;
                m_ItemBackGround.anchoredPosition += m_ShopImageOffSet;
                RectTransform tmpRect1 = m_ItemBut_Text.GetComponent<RectTransform>();
                tmpRect1.anchoredPosition = new Vector2(0, tmpRect1.anchoredPosition.y);
                m_ItemBut_Text.GetComponent<RectTransform>().anchoredPosition = tmpRect1.anchoredPosition;
                break;
            case 4:
                // 設定
                m_ItemBackGround.sizeDelta = m_SettingImageSize;
                m_ItemBackGround.anchoredPosition += m_SettingImageOffSet;
                RectTransform tmpRect2 = m_ItemBut_Text.GetComponent<RectTransform>();
                tmpRect2.anchoredPosition = new Vector2(0, tmpRect2.anchoredPosition.y);
                m_ItemBut_Text.GetComponent<RectTransform>().anchoredPosition = tmpRect2.anchoredPosition;
                // Only settings entry 0 has a dropdown, and Update scales that dropdown instead of
                // the button.
                if (_ItemID == 0)
                {
                    _DropDown.gameObject.SetActive(true);
                }
                break;
            default:
                break;
        }
    }

    // 改變補給槽星星外圈
    public void ChangeSupplyTankStar(int Count)
    {
        // Lights the first Count stars and closes the rest. Example: Count 3 with 5 stars lights 0
        // to 2 and closes 3 and 4. Count 0 or below closes all stars, and Count at or above the
        // list size lights all of them.
        for (int i = 0; i < m_StarList.Count; ++i)
        {
            if (i < Count)
            {
                m_StarList[i].sprite = m_StarSprite;
            }
            else
            {
                m_StarList[i].sprite = m_StarCloseSprite;
            }
        }
    }

    public void BallFreeLevelUp()
    {
        if (_TypeID == 1)
        {
            // A ball free level-up gives five levels and a big ball gives one, matching the "Lv
            // +5" and "Lv +1" labels set in the pointer-up handler.
            for (int i = 0; i < 5; ++i)
                GameMain.uiMain._BottomPanels[_TypeID].NewBallItemLevelUp(_ItemID);

            GameMain.uiMain._BottomPanels[_TypeID].NewUpdateBallItemInfo();
        }
        else if (_TypeID == 2)
        {
            GameMain.uiMain._BottomPanels[_TypeID].NewBigBallItemLevelUp(_ItemID);
            GameMain.uiMain._BottomPanels[_TypeID].NewUpdateBigBallItemInfo();
        }

        GameMain.uiMain.UpdateTopPanelInfo();
        GameMain.instance.PlayButtonAudio();
        _IsFree = false;

        // Clears the ad-playing flag once the reward has been applied.
        UnityADSClass.m_Instance.m_ADSPlaying = false;
    }

    void Update()
    {
        // While counting, on a release (m_IsDownEffect) the pressed scale eases back to one by the
        // counter's completion fraction.
        if (m_Timer.HasTarget() && !m_Timer.ReachTarget())
        {
            m_Timer.Update();

            // 效果
            if (m_IsDownEffect)
            {
                if (_TypeID == 4 && _ItemID == 0)
                {
                    _DropDown.transform.localScale = Vector3.Lerp(m_ItemButton.transform.localScale, Vector3.one, m_Timer.Completion);
                }
                else
                {
                    m_ItemButton.transform.localScale = Vector3.Lerp(m_ItemButton.transform.localScale, Vector3.one, m_Timer.Completion);
                }
            }
        }

        // 按下觸發
        if (m_Timer.HasTarget() && m_Timer.ReachTarget())
        {
            if (!m_IsDownEffect)
            {
                // 購買球體等級
                if (_TypeID == 1)
                {
                    if (_ItemID == 0) return;
                    if (userdata.unlockBall[_ItemID])
                        return;

                    // Gold and costs are value/index pairs compared by MathfExpand.
                    if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBallCost[_ItemID], userdata.currentBallCostIndex[_ItemID]))
                    {
                        userdata.gold = MathfExpand.SUB(userdata.gold, userdata.goldIndex, userdata.currentBallCost[_ItemID], userdata.currentBallCostIndex[_ItemID]);
                        userdata.gold = MathfExpand.CheckNum(userdata.gold, userdata.goldIndex);
                        // The new gold index is read from MathfExpand.MathfSUBIndex, which the
                        // preceding subtraction leaves behind; keep these three lines together and
                        // in this order.
                        userdata.goldIndex = MathfExpand.MathfSUBIndex;

                        GameMain.uiMain._BottomPanels[_TypeID].NewBallItemLevelUp(_ItemID);
                        GameMain.uiMain._BottomPanels[_TypeID].NewUpdateBallItemInfo();
                        GameMain.uiMain.UpdateTopPanelInfo();
                        GameMain.instance.PlayButtonAudio();
                    }
                }
                // 購買大球
                else if (_TypeID == 2)
                {
                    // Big balls use their own unlock and cost lists, but the same value/index
                    // arithmetic.
                    if (userdata.unlockBigBall[_ItemID])
                        return;

                    if (MathfExpand.Compare(userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[_ItemID], userdata.currentBigBallCostIndex[_ItemID]))
                    {
                        userdata.gold = MathfExpand.SUB(userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[_ItemID], userdata.currentBigBallCostIndex[_ItemID]);
                        userdata.gold = MathfExpand.CheckNum(userdata.gold, userdata.goldIndex);
                        userdata.goldIndex = MathfExpand.MathfSUBIndex;

                        GameMain.uiMain._BottomPanels[_TypeID].NewBigBallItemLevelUp(_ItemID);
                        GameMain.uiMain._BottomPanels[_TypeID].NewUpdateBigBallItemInfo();
                        GameMain.uiMain.UpdateTopPanelInfo();
                        GameMain.instance.PlayButtonAudio();
                    }
                }
            }
            else
            {
                // 效果每幀
                m_IsDownEffect = false;
                SetTimerTarget(0f, false);
            }
        }
    }

    // 設置時間計數
    public void SetTimerTarget(float target, bool downeffect = false)
    {
        // Restarts counting from the beginning whenever called, so a new press or release replaces
        // any running hold or effect.
        m_Timer.SetTarget(target);
        m_Timer.Start();
        m_IsDownEffect = downeffect;
    }

    // EventTirgger-PointerDown
    public void EventTirggerPointDown()
    {
        if (m_ItemButton.interactable)
        {
            // A press on a non-interactable button is not recorded, so the matching release skips
            // the free-offer logic.
            m_IsDown = true;
        }

        // Starts the 0.5 s hold-to-buy countdown.
        SetTimerTarget(0.5f, false);

        if (m_ItemButton.interactable || _IsFree)
        {
            // Enlarges the button to 1.1; the release effect in Update eases it back to one.
            m_ItemButton.transform.localScale = Vector3.one * 1.1f;
        }
    }

    // EventTirgger-PointerUp
    public void EventTirggerPointUp()
    {
        // Restarting with the down effect on means a release before 0.5 s never reaches the
        // purchase branch, and a release during a hold stops repeated buying.
        SetTimerTarget(0.5f, true);

        if (!m_IsDown)
        {
            return;
        }

        m_IsDown = false;
        if (_TypeID == 1 || _TypeID == 2)
        {
            if (_ItemID == 0) return;
            // The free offer is only considered when gold cannot cover the current cost and the
            // ball is already unlocked.
            if (!MathfExpand.Compare(userdata.gold, userdata.goldIndex, _TypeID == 1 ? userdata.currentBallCost[_ItemID] : userdata.currentBigBallCost[_ItemID], _TypeID == 1 ? userdata.currentBallCostIndex[_ItemID] : userdata.currentBigBallCostIndex[_ItemID]))
            {
                if (_TypeID == 1 ? userdata.unlockBall[_ItemID] == false : userdata.unlockBigBall[_ItemID] == false)
                {
                    // GameMain decides whether an offer is available now. The offer flag is then
                    // cleared and m_OneMinAction restarted.
                    if (GameMain.instance.BallADSFreeLevelUp())
                    {
                        _FreeButton.gameObject.SetActive(true);
                        _FreeButton_Text.text = _TypeID == 1 ? "  Lv +5" : "  Lv +1";
                        _IsFree = true;
                        GameMain.instance.m_BallADSFreeLevelUp = false;
                        GameMain.instance.m_OneMinAction.Start();
                        if (_TypeID == 1)
                        {
                            // Only one entry per ball type holds the offer: the previous holder
                            // loses its flag and button before this entry takes over.
                            if (GameMain.uiMain.m_BallFreeItem != null)
                            {
                                GameMain.uiMain.m_BallFreeItem._IsFree = false;
                                GameMain.uiMain.m_BallFreeItem._FreeButton.gameObject.SetActive(false);
                            }
                            GameMain.uiMain.m_BallFreeItem = this;
                        }
                        else
                        {
                            if (GameMain.uiMain.m_BigBallFreeItem != null)
                            {
                                GameMain.uiMain.m_BigBallFreeItem._IsFree = false;
                                GameMain.uiMain.m_BigBallFreeItem._FreeButton.gameObject.SetActive(false);
                            }
                            GameMain.uiMain.m_BigBallFreeItem = this;
                        }

                        // GA
                        GameController.instance.GADesignEvent("adlvup_appear");
                    }
                }
            }
        }
    }
}
