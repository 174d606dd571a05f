/*
 * Builds and drives one scrolling row of bottom-panel items, chosen by _ID: boosters (0), rocket
 * balls (1), big balls (2), shop (3) or settings (4). Start instantiates every item from the
 * m_BottomItem prefab. It fills each item's sprite, name and button state from UserData,
 * GameResInfo and the current ad and level state, then wires the button to the matching *OnClick
 * handler by index. Click handlers spend gold or diamonds, show video ads or run purchases, change
 * UserData, and then call the NewUpdate* methods to restyle the items. Several methods and
 * callbacks reach other panel instances through GameMain.uiMain (GetBallPanel, GetBigBallPanel,
 * GetBoostersPanel). Awake must run before Start, because it caches userdata and the lock and
 * level-up sprites that item setup reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One component per panel. _ID selects both the item count from GetTypeCount and which switch
/// branch builds each item, so it has to be set before Start runs.
/// </summary>
public class UIBottomPanel : MonoBehaviour {
    #region PUBLIC
    /// <summary>
    /// Relative child path searched in Awake only when _Content was not assigned in the Inspector;
    /// if Transform.Find finds nothing it returns null and the GetComponent call after it throws.
    /// </summary>
    public const string FIND_PANELCONTENT_ROUTE_NAME = "Scroll View/Viewport/Content";
    /// <summary>
    /// Prefix to which a big-ball index is appended, so index 3 loads the resource at this path
    /// followed by "3"; indexes with no prefab simply get no effect.
    /// </summary>
    public const string RES_UIBIGBALLEFFECT_PATH = "Prefabs/UIBigBallEffect/UIBigBallEffect_";

    [Header("Basic Attributes")]
    public int _ID;
    public RectTransform _Content;
    public ScrollRect _ScrollRect;

    [Header("ColorValue")]
    public Color m_YellowColor;
    public Color m_ButtonDisColor;

    [Header("Perfab")]
    public UIBottomPanelItem m_BottomItem;
    public UIPartitionItem _PartitionItem;
    public GameObject m_ShopEffect;
    /// <summary>
    /// Public so it can be preassigned, but Awake always overwrites it with the "LevelUpImage"
    /// sprite.
    /// </summary>
    public Sprite _LevelUpImage;

    /// <summary>
    /// Loaded in Awake. _LockImage marks items that are gated by level or not yet affordable for a
    /// first purchase, and _UnLockImage marks items that can be bought for the first time now.
    /// </summary>
    private Sprite _LockImage;
    private Sprite _UnLockImage;
    #endregion


    #region PRIVATE
    private UserData userdata;
    /// <summary>
    /// Width in pixels taken for one item; ReSetContentPos divides the bottom panel width by it to
    /// count how many items fit.
    /// </summary>
    private float _ItemWidth = 340f;
    #endregion

    #region Item
    [Header("ItemList")]
    public List<UIPartitionItem> _PartitionItemList = new List<UIPartitionItem>();
    /// <summary>
    /// Filled in creation order by NewModeInitItem, so position i holds the item built for index i;
    /// every handler indexes it directly by slot number.
    /// </summary>
    public List<UIBottomPanelItem> m_ItemList = new List<UIBottomPanelItem>();
    /// <summary>
    /// Direct references to booster slots 2, 0, 1 and 3 and to ball slot 0, so later methods and ad
    /// callbacks can restyle those items without searching m_ItemList.
    /// </summary>
    public UIBottomPanelItem m_Income;
    public UIBottomPanelItem m_AutoATKItem;
    public UIBottomPanelItem m_SupplyTankItem;
    public UIBottomPanelItem m_PowerItem;
    public UIBottomPanelItem m_FreeGameGoldItem;
    private int[] m_PartitionItemNewIndex = new int[] { 0, 2, 6 };
    #endregion

    #region GetSprite

    /// <summary>
    /// Maps a booster slot to a sprite name: 0 borrows the first rocket-ball sprite, 1 to 3 use
    /// fixed sprites, 4 to 6 use "Boosters_5" to "Boosters_7", and 7 upward wrap back, so 7 gives
    /// "Boosters_1" and 9 gives "Boosters_3".
    /// </summary>
    private Sprite GetBoostersSprite( int index ) {
        if ( index == 0 )
            return GameController.instance.GetBall_Prestige_Sprite( "RocketBall_0" );
        if ( index == 1 )
            return GameController.instance.GetBoosters_Shop_Setting_Sprite( "Boosters_4" );
        if ( index == 2 )
            return GameController.instance.GetBoosters_Shop_Setting_Sprite( "Boosters_0" );
        if ( index == 3 ) {
            return GameController.instance.GetBoosters_Shop_Setting_Sprite( "Shop_2" );
        }
        if ( index > 3 && index < 7 )
            return GameController.instance.GetBoosters_Shop_Setting_Sprite( "Boosters_" + ( index + 1 ) );
        return GameController.instance.GetBoosters_Shop_Setting_Sprite( "Boosters_" + ( index - 6 ) );
    }

    /// <summary>
    /// Index 0 is the supply-tank slot with its own icon. Every other index reads "RocketBall_"
    /// plus the index, so 5 asks for "RocketBall_5". BallOnClick also uses this for the sprite of a
    /// newly spawned ball.
    /// </summary>
    public Sprite GetBallSprite( int index ) {
        if ( index == 0 ) return GameController.instance.GetBoosters_Shop_Setting_Sprite( "huojiantubiao2" );
        return GameController.instance.GetBall_Prestige_Sprite( "RocketBall_" + index );
    }

    private Sprite GetBigBallSprite( int index ) {
        return GameController.instance.GetBall_Prestige_Sprite( "BigRocket_" + index );
    }

    /// <summary>
    /// Shop slot 1 reuses the "Shop_2" sprite; all other slots use "Shop_" followed by the slot
    /// number.
    /// </summary>
    private Sprite GetShopSprite( int index ) {
        if ( index == 1 ) return GameController.instance.GetBoosters_Shop_Setting_Sprite( "Shop_2" );
        return GameController.instance.GetBoosters_Shop_Setting_Sprite( "Shop_" + index );
    }

    private Sprite GetSettingSprite( int index ) {
        return GameController.instance.GetBoosters_Shop_Setting_Sprite( "Setting_" + index );
    }

    /// <summary>
    /// Returns the sound-on sprite when on is true and the muted sprite otherwise; SettingOnClick
    /// calls it after each toggle so the icon follows the setting.
    /// </summary>
    private Sprite GetAudioSprite( bool on ) {
        if ( on ) return GameController.instance.GetBoosters_Shop_Setting_Sprite( "Setting_1" );
        else return GameController.instance.GetBoosters_Shop_Setting_Sprite( "CloseAudio" );
    }

    private Sprite GetLanguageSprite( int index ) {
        return GameController.instance.GetBoosters_Shop_Setting_Sprite( "LanguageImage_1" );
    }
    private Sprite GetCloseAudioSprite() {
        return GameController.instance.GetBoosters_Shop_Setting_Sprite( "CloseAudio" );
    }
    #endregion

    #region GetName

    /// <summary>
    /// Slots 0 to 3 get localized booster names. Slots 4 to 6 read ShopInfo[index + 3], so slot 4
    /// uses entry 7 and slot 6 uses entry 9, with " ATK" appended. Slots 7 to 9 all share the
    /// FastCash label, and anything else yields the literal "Null".
    /// </summary>
    private string GetBoostersName( int index ) {
        if ( index < 4 ) {
            if ( index == 0 ) return GameMain.instance.GetGameLanguageText( "AutoATK" );
            if ( index == 1 ) return GameMain.instance.GetGameLanguageText( "Power" );
            if ( index == 2 ) return GameMain.instance.GetGameLanguageText( "FastCash" );
            if ( index == 3 ) return GameMain.instance.GetGameLanguageText( "Diamonds" );
        }
        if ( index > 3 && index < 7 )
            return GameResInfo.instance.ShopInfo[index + 3].content + " ATK";

        if ( index > 6 && index < 10 )
            return GameMain.instance.GetGameLanguageText( "FastCash" );
        return "Null";
    }

    /// <summary>
    /// Slot 0 is the supply tank and gets its own localized name; every ball name comes from
    /// GameMain by index.
    /// </summary>
    private string GetBallName( int index ) {
        if ( index == 0 ) return GameMain.instance.GetGameLanguageText( "Supplytank" );
        return GameMain.instance.GetBallName( index );
    }
    private string GetBigBallName( int index ) {
        return GameMain.instance.GetBigBallName( index );
    }
    /// <summary>
    /// Slot 0 is the ad-removal item. Slot i reads ShopInfo[i - 1], so shop slots 1 to 7 map to
    /// entries 0 to 6, and the label is that entry's multiple divided by 2.
    /// </summary>
    private string GetShopItemName( int index ) {
        if ( index == 0 )
            return GameMain.instance.GetGameLanguageText( "RemoveADS" );
        return ( GameResInfo.instance.ShopInfo[index - 1].multiple / 2 ).ToString();
    }
    private string GetSettingItemName( int index ) {
        if ( index == 0 )
            return GameMain.instance.GetGameLanguageText( "Language" );
        if ( index == 1 )
            return GameMain.instance.GetGameLanguageText( "Mute" );
        if ( index == 2 )
            return GameMain.instance.GetGameLanguageText( "Privacy" );
        return "Null";
    }

    private string GetPartitionText( int index ) {
        if ( index == 0 )
            return GameMain.instance.GetGameLanguageText( "Gain" );
        if ( index == 1 )
            return GameMain.instance.GetGameLanguageText( "Multipliers" );
        if ( index == 2 )
            return GameMain.instance.GetGameLanguageText( "Timewarps" );
        return "Null";
    }
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Falls back to finding the scroll view and content by child path when they are not wired in
    /// the Inspector, then caches UserData and the three state sprites. Unity runs Awake before
    /// OnEnable and Start, both of which read userdata.
    /// </summary>
    private void Awake() {
        if ( _ScrollRect == null ) {
            _ScrollRect = transform.Find( "Scroll View" ).GetComponent<ScrollRect>();
        }
        if ( _Content == null ) {
            _Content = transform.Find( FIND_PANELCONTENT_ROUTE_NAME ).GetComponent<RectTransform>();
        }
        userdata = UserData.instance;
        _LevelUpImage = GameController.instance.GetBall_Prestige_Sprite( "LevelUpImage" );
        _LockImage = GameController.instance.GetBall_Prestige_Sprite( "LockImage" );
        _UnLockImage = GameController.instance.GetBall_Prestige_Sprite( "UnLockImage" );
    }

    /// <summary>
    /// Builds the items once. In Unity's order Start comes after the first OnEnable, so the item
    /// list is only filled from here on.
    /// </summary>
    private void Start() {
        NewModeInitItem();
    }

    /// <summary>
    /// On the first enable Start has not run yet, so m_ItemList is empty and the refresh loops do
    /// nothing. On later enables they bring ball or big-ball items up to date with any change in
    /// gold or unlocks since the panel was last shown.
    /// </summary>
    private void OnEnable() {
        if ( _ID == 1 ) {
            NewUpdateBallItemInfo();
            // The content is put back to the ReSetContentPos position in two cases. The first is
            // when the supply tank is unlocked (level 20 or any prestige) but no reward has
            // started. The second is when a reward is running and its timer has dropped below one
            // second.
            if ( userdata.level >= 20 || userdata.GetPrestigeCount() > 0 ) {
                if ( userdata.m_SupplyTankRewardIndex < 1 ) {
                    ReSetContentPos();
                }
            }
            if ( userdata.m_SupplyTankRewardIndex > 0 && userdata.m_SupplyTankRewardTime < 1f ) {
                ReSetContentPos();
            }
        } else if ( _ID == 2 ) {
            NewUpdateBigBallItemInfo();
        }
    }
    #endregion
    #region InitItem
    /// <summary>
    /// Creates GetTypeCount() items under _Content. Each item is told its panel id and index, gets
    /// three fonts, is configured for its panel kind, and gets its click handler attached. The
    /// method then picks the free-unlock candidate on the ball panel or hides every other panel,
    /// and finally resets the scroll position.
    /// </summary>
    private void NewModeInitItem() {
        for ( int i = 0; i < GetTypeCount(); i++ ) {
            UIBottomPanelItem nowitem = Instantiate( m_BottomItem, _Content.transform );
            nowitem.StartItemComponent( _ID, i );
            m_ItemList.Add( nowitem );
            // Fonts come from uiMain.ChangeFont so texts match the current language;
            // UpdateGameLanguage applies them again after a language change.
            nowitem._ItemNameText.font = GameMain.uiMain.ChangeFont();
            nowitem._FreeButton_Text.font = GameMain.uiMain.ChangeFont();
            nowitem.m_ItemBut_Text.font = GameMain.uiMain.ChangeFont();
            switch ( _ID ) {
                #region GameBoosters
                case 0:
                    #region Items
                    nowitem._ItemImage.sprite = GetBoostersSprite( i );
                    nowitem._ItemNameText.text = GetBoostersName( i );
                    nowitem._ItemDamageText.font = GameMain.uiMain.ChangeFont();

                    // Slots 0 to 3 are ad-driven boosters with a red button. Slots 4 and up are
                    // paid with gameGold at ShopInfo[i + 3].price.
                    if ( i < 4 ) {
                        nowitem.ChangeInRedButton();
                        if ( i == 0 ) {
                            // The label depends on whether auto-attack time is already running:
                            // "Extend" when AutoATKTime is above zero, "Boost" otherwise. The
                            // power slot below follows the same rule with PowerDoubleTime.
                            nowitem.m_ItemBut_Text.text = GameMain.instance.GetGameLanguageText( userdata.AutoATKTime > 0 ? "Extend" : "Boost" );
                            nowitem.ChangeInRedButton();
                            nowitem._ItemDamageText.text = GameResInfo.instance.GainInfo[0].buttext;
                            nowitem._ItemLevelText.text = GameMain.instance.GetGameLanguageText( "Standby" );
                            m_AutoATKItem = nowitem;
                        } else if ( i == 1 ) {
                            nowitem._ItemDamageText.text = GameResInfo.instance.GainInfo[3].buttext;
                            nowitem.m_ItemBut_Text.text = GameMain.instance.GetGameLanguageText( userdata.PowerDoubleTime > 0 ? "Extend" : "Boost" );
                            m_PowerItem = nowitem;
                        } else if ( i == 2 ) {
                            nowitem._ItemDamageText.text = "2h";
                            nowitem._ItemDamageText.gameObject.SetActive( true );
                            // While the income cooldown m_InComeDelay is positive, the button
                            // shows the remaining time through FloatInHMS, is greyed, and cannot
                            // be pressed. Once the cooldown reaches zero it reads "Boost" and is
                            // enabled only if a video ad is ready.
                            nowitem.m_ItemBut_Text.text = ( userdata.m_InComeDelay > 0 ) ? ( GameMain.instance.FloatInHMS( userdata.m_InComeDelay ) ) : ( GameMain.instance.GetGameLanguageText( "Boost" ) );
                            nowitem.m_ItemBut_Text.color = ( userdata.m_InComeDelay > 0 ) ? ( m_ButtonDisColor ) : ( nowitem.m_TextColor );
                            nowitem.m_ItemBut_ADSImage.color = ( userdata.m_InComeDelay > 0 ) ? ( m_ButtonDisColor ) : ( nowitem.m_TextColor );

                            nowitem.m_ItemButton.interactable = ( userdata.m_InComeDelay > 0 ) ? ( false ) : UnityADSClass.m_Instance.m_HasVideoADS;
                            m_Income = nowitem;
                        } else if ( i == 3 ) {
                            nowitem._ItemDamageText.gameObject.SetActive( true );
                            nowitem._ItemDamageText.text = "10";
                            Instantiate( m_ShopEffect, nowitem._ItemImage.transform );
                            // Free-diamond slot. With claims left it shows "current/total" and the
                            // start icon at 65×80. With none left it shows the refresh countdown
                            // and a grey change icon at 80×80, raised 5 pixels, and is disabled.
                            // FreeDiamondOpen and FreeDiamondClose later reproduce these two
                            // layouts.
                            nowitem.m_ItemBut_LevelUpImage.color = ( userdata.currentfreeCount <= 0 ) ? ( Color.gray ) : ( nowitem.m_TextColor );
                            nowitem.m_ItemBut_LevelUpImage.sprite = ( userdata.currentfreeCount <= 0 ) ? ( GameMain.uiMain.m_FreerChangeImage ) : ( GameMain.uiMain.m_FreeDStartImage );
                            nowitem.m_ItemBut_LevelUpImage.rectTransform.sizeDelta = ( userdata.currentfreeCount <= 0 ) ? ( new Vector2( 80f, 80f ) ) : ( new Vector2( 65f, 80f ) );
                            nowitem.m_ItemBut_LevelUpImage.rectTransform.anchoredPosition = ( userdata.currentfreeCount <= 0 ) ? ( new Vector2( -95f, 5f ) ) : ( new Vector2( -95f, 0f ) );
                            nowitem.m_ItemBut_Text.text = ( userdata.currentfreeCount <= 0 ) ? ( GameMain.instance.FloatInHMS( userdata.freeRefreshTime ) ) : ( userdata.currentfreeCount + "/" + userdata.freeCount );
                            nowitem.m_ItemButton.interactable = ( userdata.currentfreeCount <= 0 ) ? ( false ) : UnityADSClass.m_Instance.m_HasVideoADS;
                            m_FreeGameGoldItem = nowitem;
                        }
                        // Slots 0 and 1 are enabled only while a video ad is available; slots 2
                        // and 3 already set their own interactable state above.
                        if ( i < 2 ) {
                            nowitem.m_ItemButton.interactable = UnityADSClass.m_Instance.m_HasVideoADS;
                        }
                    } else {
                        // ShopInfo entries 7 to 9 back the permanent multiplier slots 4 to 6,
                        // which are labelled "Permanent". Entries 10 to 12 back the fast-cash
                        // slots 7 to 9, which show the entry's content.
                        nowitem.m_ItemBut_Text.text = GameResInfo.instance.ShopInfo[i + 3].price.ToString();
                        if ( i > 3 && i < 7 ) {
                            nowitem._ItemDamageText.text = GameMain.instance.GetGameLanguageText( "Permanent" );
                        } else {
                            nowitem._ItemDamageText.text = GameResInfo.instance.ShopInfo[i + 3].content;
                        }
                    }
                    #endregion
                    ADDBoostersOnClick( nowitem, i );
                    break;
                #endregion
                #region RocketBalls
                case 1:
                    #region Items
                    nowitem._ItemImage.sprite = GetBallSprite( i );
                    nowitem._ItemNameText.text = GetBallName( i );
                    // Slot 0 is the supply tank rather than a ball. It stays locked, with an "Lv
                    // 20" label and a disabled button, until the player reaches level 20 or has
                    // prestiged at least once.
                    if ( i == 0 ) {
                        nowitem.ChangeInRedButton();
                        Instantiate( m_ShopEffect, nowitem._ItemImage.transform );
                        if ( userdata.level < 20 && userdata.GetPrestigeCount() < 1 ) {
                            nowitem.m_ItemBut_LevelUpImage.gameObject.SetActive( true );
                            nowitem.m_ItemBut_LevelUpImage.color = GameMain.uiMain.GetBallPanel().m_ButtonDisColor;
                            nowitem.m_ItemBut_LevelUpImage.sprite = _LockImage;
                            nowitem.m_ItemBut_Text.text = "Lv 20";
                            nowitem.m_ItemBut_Text.color = GameMain.uiMain.GetBallPanel().m_ButtonDisColor;
                            nowitem.m_ItemButton.interactable = false;
                        } else {
                            nowitem.m_ItemBut_LevelUpImage.gameObject.SetActive( false );
                            nowitem.m_ItemBut_Text.rectTransform.anchoredPosition = new Vector2( 0, nowitem.m_ItemBut_Text.rectTransform.anchoredPosition.y );
                            // The button reads "CHECK" when no reward is running (index 0) or the
                            // reward timer is above one second. It reads "Collect" once the timer
                            // is at one second or less; ChekSupplyUnLock applies the same rule.
                            nowitem.m_ItemBut_Text.text = ( userdata.m_SupplyTankRewardIndex == 0 ) ? ( GameMain.instance.GetGameLanguageText( "CHECK" ) ) : ( ( userdata.m_SupplyTankRewardTime > 1f ) ? ( GameMain.instance.GetGameLanguageText( "CHECK" ) ) : ( GameMain.instance.GetGameLanguageText( "Collect" ) ) );
                            nowitem.m_ItemBut_Text.color = nowitem.m_TextColor;
                        }
                        // The level text follows the same three states: "Standby" with no reward,
                        // a countdown while the timer is above one second, then "Arrived".
                        nowitem._ItemLevelText.text = ( userdata.m_SupplyTankRewardIndex == 0 ) ? ( GameMain.instance.GetGameLanguageText( "Standby" ) ) : ( ( userdata.m_SupplyTankRewardTime > 1f ) ? ( GameMain.instance.FloatInHMS( userdata.m_SupplyTankRewardTime ) ) : ( GameMain.instance.GetGameLanguageText( "Arrived" ) ) );
                        nowitem.ChangeSupplyTankStar( userdata.m_SupplyTankRewardIndex );
                        nowitem._ItemLevelText.font = GameMain.uiMain.ChangeFont();
                        m_SupplyTankItem = nowitem;
                    } else {
                        // Balls 1 to 25 show level, discounted upgrade cost and damage.
                        // unlockBall[i] true means the ball is still to be bought, since
                        // BallOnClick sets it false on the first purchase.
                        nowitem._ItemLevelText.text = "Level" + userdata.currentBallLevel[i];
                        nowitem.m_ItemBut_Text.text = GameMain.instance.GetCompanyStr( userdata.BallDiscountCost( i ), userdata.BallDiscountCostIndex( i ) );
                        nowitem._ItemDamageText.text = GameMain.instance.GetCompanyStr( userdata.currentBallDamage[i], userdata.currentBallDamageIndex[i] );
                        // Ball 1 at level 1 shows the free mask, with "TapHere" before purchase
                        // and "TouchToUpgrade" after.
                        if ( i == 1 && userdata.currentBallLevel[i] == 1 ) {
                            nowitem._FreeMask.SetActive( true );
                            nowitem._FreeText.text = GameMain.instance.GetGameLanguageText( !userdata.unlockBall[i] ? "TouchToUpgrade" : "TapHere" );
                        }
                        // Bought balls show their level and damage in the start colour. Unbought
                        // balls from 2 up get OpenWhatMask, and NewUpdateBallItemInfo later calls
                        // CloseWhatMask on the item after each bought ball.
                        if ( !userdata.unlockBall[i] ) {
                            nowitem._ItemLevelText.gameObject.SetActive( true );

                            nowitem._ItemDamageText.color = nowitem._StartColor;
                        } else {
                            if ( i != 1 )
                                nowitem.OpenWhatMask();
                        }
                    }
                    #endregion
                    ADDBallOnClick( nowitem, i );
                    break;
                #endregion
                #region BigBalls
                case 2:
                    #region Items
                    nowitem._ItemImage.sprite = GetBigBallSprite( i );
                    nowitem._ItemNameText.text = GetBigBallName( i );
                    // The effect prefab is optional per index; Resources.Load returns null when
                    // none exists, and the item then keeps no m_BigBallEffect.
                    if ( Resources.Load<GameObject>( RES_UIBIGBALLEFFECT_PATH + i ) != null )
                        nowitem.m_BigBallEffect = Instantiate( Resources.Load<GameObject>( RES_UIBIGBALLEFFECT_PATH + i ), nowitem._ItemImage.transform );
                    nowitem._ItemLevelText.text = "Level" + userdata.currentBigBallLevel[i];
                    nowitem._ItemDamageText.text = GameMain.instance.GetCompanyStr( userdata.currentBigBallDamage[i], userdata.currentBigBallDamageIndex[i] );
                    // unlockBigBall[i] true gives the level-gated state: the button shows "Lv"
                    // plus the needed level and is disabled while userdata.level is below it.
                    // False shows the discounted upgrade cost like a normal upgrade. Item 0 never
                    // gets OpenWhatMask.
                    if ( userdata.unlockBigBall[i] ) {
                        if ( i != 0 )
                            nowitem.OpenWhatMask();
                        if ( userdata.level < GameResInfo.instance.BigBallBodyData[i].needlevel )
                            nowitem.m_ItemButton.interactable = false;
                        nowitem.m_ItemBut_Text.text = "Lv" + GameResInfo.instance.BigBallBodyData[i].needlevel.ToString();
                        nowitem.m_ItemBut_LevelUpImage.sprite = _LockImage;
                        // Icon and text turn yellow once the level reaches needlevel and use the
                        // disabled colour below it.
                        nowitem.m_ItemBut_LevelUpImage.color = ( userdata.level >= GameResInfo.instance.BigBallBodyData[i].needlevel ) ? ( m_YellowColor ) : ( m_ButtonDisColor );
                        nowitem.m_ItemBut_Text.color = ( userdata.level >= GameResInfo.instance.BigBallBodyData[i].needlevel ) ? ( m_YellowColor ) : ( m_ButtonDisColor );
                    } else {
                        nowitem.m_ItemBut_Text.text = GameMain.instance.GetCompanyStr( userdata.BigBallDiscountCost( i ), userdata.BigBallDiscountCostIndex( i ) );
                        nowitem.m_ItemBut_LevelUpImage.sprite = _LevelUpImage;
                        nowitem.m_ItemBut_LevelUpImage.color = m_YellowColor;
                        nowitem.m_ItemBut_Text.color = nowitem.m_TextColor;
                        nowitem._ItemDamageText.color = nowitem._StartColor;
                        nowitem._ItemLevelText.gameObject.SetActive( true );
                    }
                    #endregion
                    ADDBigBallOnClick( nowitem, i );
                    break;
                #endregion
                #region Shops
                case 3:
                    #region Items
                    nowitem._ItemImage.sprite = GetShopSprite( i );
                    nowitem._ItemNameText.text = GetShopItemName( i );
                    nowitem.m_ExtraText.font = GameMain.uiMain.ChangeFont();
                    // Diamond packs (slots 1 to 7) get the shop effect and an "EXtra" label with
                    // half the entry's multiple. Slot 0 is ad removal, with a fixed price label
                    // and a button disabled once removeADS is set.
                    if ( i > 0 ) {
                        Instantiate( m_ShopEffect, nowitem._ItemImage.transform );
                        nowitem.m_Extra.SetActive( true );
                        nowitem.m_ExtraText.text = GameMain.instance.GetGameLanguageText( "EXtra" ) + " " + ( GameResInfo.instance.ShopInfo[i - 1].multiple / 2 );
                    }
                    if ( i < 1 ) {
                        if ( i == 0 ) {
                            nowitem.m_ItemBut_Text.text = "2.99$";
                            nowitem.m_ItemButton.interactable = !userdata.removeADS;
                        }
                    } else {
                        nowitem.m_ItemBut_Text.text = GameResInfo.instance.ShopInfo[i - 1].pricetext;
                    }
                    #endregion
                    ADDShopOnClick( nowitem, i );
                    break;
                #endregion
                #region Settings
                case 4:
                    #region Items
                    nowitem._ItemImage.sprite = GetSettingSprite( i );
                    // The language row hides its button and shows a dropdown preset to the saved
                    // language index; the listener passes the dropdown and the item so a change
                    // updates both the data and the row icon.
                    if ( i == 0 ) {
                        nowitem._ItemImage.sprite = GetLanguageSprite( userdata.currentGameLanguage );
                        nowitem._ItemNameText.text = GameMain.instance.GetGameLanguageText( "Language" );
                        nowitem.m_ItemButton.gameObject.SetActive( false );
                        nowitem._DropDown.gameObject.SetActive( true );
                        nowitem._DropDown.value = userdata.currentGameLanguage;
                        // nowitem is declared inside the loop body, so each listener captures its
                        // own item, not the last one created.
                        nowitem._DropDown.onValueChanged.AddListener( ( change ) => {  DropdownValueChanged( nowitem._DropDown, nowitem ); } );
                    }
                    if ( i == 1 ) {
                        nowitem._ItemNameText.text = GameMain.instance.GetGameLanguageText( "Mute" );
                        nowitem._ItemImage.sprite = GetAudioSprite( userdata.audio );
                        nowitem.m_ItemBut_Text.text = GameMain.instance.GetSwtichAuidoText( userdata.audio );
                    }
                    if ( i == 2 ) {
                        nowitem._ItemNameText.text = GameMain.instance.GetGameLanguageText( "Privacy" );
                        nowitem.m_ItemBut_Text.text = GameMain.instance.GetGameLanguageText( "Check" );
                    }
                    #endregion
                    ADDSettingOnClick( nowitem, i );
                    break;
                    #endregion
            }
        }
        // Ball panel only. After the restyle, j ends as the highest index whose unlockBall is
        // false, which is the highest bought ball, and the item after it is handed to uiMain as
        // the free-unlock candidate. If balls 1 to 4 are bought, j = 4 and item 5 is chosen; if
        // every ball is bought, j = 25 and nothing is assigned.
        if ( _ID == 1 ) {
            NewUpdateBallItemInfo();
            int j = 0;
            for ( int i = 0; i < userdata.unlockBall.Count; i++ ) {
                if ( !userdata.unlockBall[i] )
                    j = i;
            }
            if ( ( j + 1 ) < userdata.unlockBall.Count ) {
                GameMain.uiMain.m_FreeUnlockBallItem = m_ItemList[j + 1];
            }
        } else {
            // Every panel except the ball panel deactivates itself after building, so this method
            // leaves only the ball panel active.
            this.gameObject.SetActive( false );
        }
        ReSetContentPos();
    }
    #endregion
    #region  PanelUpdateInfo
    /// <summary>
    /// Shifts _Content horizontally by half the width of the items that do not fit in the bottom
    /// panel. With 26 items and a panel 1020 wide, 3 items fit, and the offset is (26 − 3) / 2 ×
    /// 340 = 3910. When more items fit than exist, the offset turns negative.
    /// </summary>
    public void ReSetContentPos() {
        float newoffset = ( GetTypeCount() - ( GameMain.uiMain._BottomPanelBody.rect.width / _ItemWidth ) ) / 2f * _ItemWidth;
        _Content.anchoredPosition = new Vector2( newoffset, _Content.anchoredPosition.y );
    }
    #endregion

    #region Boosters
    /// <summary>
    /// Each listener captures its own index argument, so the shared handler knows which slot fired;
    /// the button sound plays after the handler returns.
    /// </summary>
    private void ADDBoostersOnClick( UIBottomPanelItem currentitem, int index ) {
        currentitem.m_ItemButton.onClick.AddListener( () => { BoostersOnClick( index ); GameMain.instance.PlayButtonAudio(); } );
    }

    /// <summary>
    /// Slots 0 to 3 show a rewarded video and grant the booster in its callback. Slots 4 to 6 buy a
    /// permanent multiplier with gameGold, and slots 7 to 9 buy a fast-cash reward with gameGold.
    /// </summary>
    private void BoostersOnClick( int index ) {
        if ( index < 4 ) {
            if ( index == 0 ) {
                GameController.instance.GADesignEvent( "click_buff_click_behave", -1 );
                // NewShowVideoADS is given the same reward as both its first and third callback,
                // so either path grants it; each callback clears m_ADSPlaying when it is done.
                UnityADSClass.m_Instance.NewShowVideoADS( () => {
                    // The value is added rather than assigned, so watching again while the boost
                    // runs extends it.
                    userdata.AutoATKTime += GameResInfo.instance.GainInfo[index].value;
                    GameMain.worldRoot.AutoTap( true );
                    GameController.instance.GADesignEvent( "click_buff_click : " + GameMain.instance.GetLevelInterval( userdata.level ), -1 );
                    UnityADSClass.m_Instance.m_ADSPlaying = false;
                },
                null, () => {
                    userdata.AutoATKTime += GameResInfo.instance.GainInfo[index].value;
                    GameMain.worldRoot.AutoTap( true );
                    GameController.instance.GADesignEvent( "click_buff_click : " + GameMain.instance.GetLevelInterval( userdata.level ), -1 );
                    UnityADSClass.m_Instance.m_ADSPlaying = false;
                }, -1 );
            }
            if ( index == 1 ) {
                GameController.instance.GADesignEvent( "click_buff_reward_behave", -1 );
                UnityADSClass.m_Instance.NewShowVideoADS( () => {
                    // The power boost extends PowerDoubleTime by GainInfo[3].value and sets
                    // temporaryMultiple to 2, which is why the multiplier panel is refreshed right
                    // after.
                    userdata.PowerDoubleTime += GameResInfo.instance.GainInfo[3].value;
                    userdata.temporaryMultiple = 2;
                    GameMain.uiMain.UpdateMultiplePanel();
                    UnityADSClass.m_Instance.m_ADSPlaying = false;
                    GameController.instance.GADesignEvent( "click_buff_reward : " + GameMain.instance.GetLevelInterval( userdata.level ), -1 );
                },
                null, () => {
                    userdata.PowerDoubleTime += GameResInfo.instance.GainInfo[3].value;
                    userdata.temporaryMultiple = 2;
                    GameMain.uiMain.UpdateMultiplePanel();
                    UnityADSClass.m_Instance.m_ADSPlaying = false;
                    GameController.instance.GADesignEvent( "click_buff_reward : " + GameMain.instance.GetLevelInterval( userdata.level ), -1 );
                }, -1 );
            }
            if ( index == 2 ) {
                GameController.instance.GADesignEvent( "click_fastcash_behave", -1 );
                UnityADSClass.m_Instance.NewShowVideoADS( () => {
                    GameController.instance.GADesignEvent( "click_fastcash : ADSType-2", -1 );
                    // Starts the income cooldown that NewModeInitItem and UpdateGameLanguage read
                    // to show a countdown on slot 2 instead of "Boost".
                    userdata.m_InComeDelay = 1800f;
                    GameMain.worldRoot.StartGoldEffectOBJ( 50, Vector2.zero, GameMain.uiMain._AssetsImage.transform.position, true );
                    // The reward is ball damage × 2 × 60 × 120, which is damage × 14400; damage 5
                    // gives 72000. GetIndex and AsFloat then fold it into a gold value-and-index
                    // pair, starting from the world's damage index.
                    float gold = GameMain.worldRoot.StatisticsBallDamage() * 2 * 60 * 120;
                    int goldIndex = GameMain.worldRoot.totalDamageIndex;
                    goldIndex = MathfExpand.GetIndex( gold, goldIndex );
                    gold = MathfExpand.AsFloat( gold );
                    // Floors the reward: when Compare ranks the pair (2, 2) ahead of the computed
                    // pair, the reward becomes (2, 2).
                    if ( MathfExpand.Compare( 2, 2, gold, goldIndex ) ) {
                        gold = 2f;
                        goldIndex = 2;
                    }
                    // The gold animation starts from the old balance before userdata.gold changes.
                    // ADD leaves the new index in MathfExpand.ADDIndex, which is copied right
                    // after. Both ball panels refresh because affordability has changed.
                    GameMain.uiMain.LerpChangeGold( userdata.gold, userdata.goldIndex, gold, goldIndex );
                    userdata.gold = MathfExpand.ADD( userdata.gold, userdata.goldIndex, gold, goldIndex );
                    userdata.goldIndex = MathfExpand.ADDIndex;
                    GameMain.uiMain.GetBallPanel().NewUpdateBallItemInfo();
                    GameMain.uiMain.GetBigBallPanel().NewUpdateBigBallItemInfo();
                    GameMain.uiMain.UpdateTopPanelInfo();
                    UnityADSClass.m_Instance.m_ADSPlaying = false;
                }, null, () => {
                    GameController.instance.GADesignEvent( "click_fastcash : ADSType-2", -1 );
                    userdata.m_InComeDelay = 1800f;
                    GameMain.worldRoot.StartGoldEffectOBJ( 50, Vector2.zero, GameMain.uiMain._AssetsImage.transform.position, true );
                    float gold = GameMain.worldRoot.StatisticsBallDamage() * 2 * 60 * 120;
                    int goldIndex = GameMain.worldRoot.totalDamageIndex;
                    goldIndex = MathfExpand.GetIndex( gold, goldIndex );
                    gold = MathfExpand.AsFloat( gold );
                    GameMain.uiMain.LerpChangeGold( userdata.gold, userdata.goldIndex, gold, goldIndex );
                    userdata.gold = MathfExpand.ADD( userdata.gold, userdata.goldIndex, gold, goldIndex );
                    userdata.goldIndex = MathfExpand.ADDIndex;
                    GameMain.uiMain.GetBallPanel().NewUpdateBallItemInfo();
                    GameMain.uiMain.GetBigBallPanel().NewUpdateBigBallItemInfo();
                    GameMain.uiMain.UpdateTopPanelInfo();
                    UnityADSClass.m_Instance.m_ADSPlaying = false;
                }, -1 );
            }
            if ( index == 3 ) {
                GameController.instance.GADesignEvent( "click_free_diamond_behave", -1 );
                UnityADSClass.m_Instance.NewShowVideoADS( () => {
                    // The lerp data is saved from the balance before the 10 diamonds are added.
                    // The claim count then drops by one and the refresh timer is set to 60 × 60 ×
                    // 12 = 43200, the value FloatInHMS later displays.
                    GameMain.uiMain._CollectMask.SaveGameGoldLerpData( UserData.instance.gameGold, UserData.instance.gameGold + 10, 10 );
                    GameMain.uiMain._CollectMask.OpenPanel( 2 );
                    UserData.instance.currentfreeCount--;
                    UserData.instance.freeRefreshTime = 60 * 60 * 12;
                    UserData.instance.gameGold += 10;
                    // Switches the boosters panel's free-diamond slot to the open or closed layout
                    // depending on claims left. The button stays enabled only with claims left and
                    // a video ad ready.
                    if ( UserData.instance.currentfreeCount > 0 )
                        GameMain.uiMain.GetBoostersPanel().FreeDiamondOpen();
                    else
                        GameMain.uiMain.GetBoostersPanel().FreeDiamondClose();
                    GameMain.uiMain.GetBoostersPanel().m_FreeGameGoldItem.m_ItemButton.interactable = ( UserData.instance.currentfreeCount > 0 ) ? UnityADSClass.m_Instance.m_HasVideoADS : false;
                    GameController.instance.GADesignEvent( "click_free_diamond : " + GameMain.instance.GetLevelInterval( UserData.instance.level ), -1 );
                    UnityADSClass.m_Instance.m_ADSPlaying = false;
                },
                null, () => {
                    GameMain.uiMain._CollectMask.SaveGameGoldLerpData( UserData.instance.gameGold, UserData.instance.gameGold + 10, 10 );
                    GameMain.uiMain._CollectMask.OpenPanel( 2 );
                    UserData.instance.currentfreeCount--;
                    UserData.instance.freeRefreshTime = 60 * 60 * 12;
                    UserData.instance.gameGold += 10;
                    if ( UserData.instance.currentfreeCount > 0 )
                        GameMain.uiMain.GetBoostersPanel().FreeDiamondOpen();
                    else
                        GameMain.uiMain.GetBoostersPanel().FreeDiamondClose();
                    GameMain.uiMain.GetBoostersPanel().m_FreeGameGoldItem.m_ItemButton.interactable = ( UserData.instance.currentfreeCount > 0 ) ? UnityADSClass.m_Instance.m_HasVideoADS : false;
                    GameController.instance.GADesignEvent( "click_free_diamond : " + GameMain.instance.GetLevelInterval( UserData.instance.level ), -1 );
                    UnityADSClass.m_Instance.m_ADSPlaying = false;
                }, -1 );
            }
        } else if ( index > 3 && index < 7 ) {
            // Multiplier purchase: only when gameGold covers the price is it subtracted, the
            // entry's multiple added to currentMultiple, and the data saved. The gold and
            // multiplier displays refresh even when the purchase is refused.
            if ( userdata.gameGold >= GameResInfo.instance.ShopInfo[index + 3].price ) {
                userdata.gameGold -= GameResInfo.instance.ShopInfo[index + 3].price;
                userdata.currentMultiple += GameResInfo.instance.ShopInfo[index + 3].multiple;
                userdata.SaveAsync();

                GameController.instance.GADesignEvent( "buy_ATKx" + GameResInfo.instance.ShopInfo[index + 3].multiple + ":" + userdata.currentMultiple, -1 );
            }
            GameMain.uiMain.UpdateGameGold();
            GameMain.uiMain.UpdateMultiplePanel();
        } else {
            // Fast cash needs both enough gameGold and a positive total ball damage, since the
            // reward scales with that damage; with zero damage nothing is charged.
            if ( userdata.gameGold >= GameResInfo.instance.ShopInfo[index + 3].price ) {
                if ( GameMain.worldRoot.StatisticsBallDamage() > 0 ) {
                    userdata.gameGold -= GameResInfo.instance.ShopInfo[index + 3].price;
                    // Booster slots 7 to 9 become shop indexes 1 to 3 for the collect mask.
                    GameMain.uiMain._CollectMask.m_ShopIndex = index - 6;
                    // Reward = damage × 2 × entry multiple. AsForFloat normalizes it against the
                    // world's damage index, and the resulting MathfForIndex is written back to
                    // worldRoot.totalDamageIndex before being copied to the mask.
                    float newdamage = GameMain.worldRoot.StatisticsBallDamage() * 2 * GameResInfo.instance.ShopInfo[index + 3].multiple;
                    newdamage = MathfExpand.AsForFloat( newdamage, GameMain.worldRoot.totalDamageIndex );
                    GameMain.worldRoot.totalDamageIndex = MathfExpand.MathfForIndex;
                    GameMain.uiMain._CollectMask.m_ShopGold = newdamage;
                    GameMain.uiMain._CollectMask.m_ShopGoldIndex = GameMain.worldRoot.totalDamageIndex;
                    GameMain.uiMain.SwitchCollectMask( true, true );
                    GameController.instance.GADesignEvent( "buy_fastcash" + GameResInfo.instance.ShopInfo[index + 3].content, -1 );
                }
            }
            GameMain.uiMain.UpdateGameGold();
        }
    }
    #endregion

    #region Ball
    /// <summary>
    /// Returns the next slot, clamped to the last one. With 26 items, 3 gives 4 and 25 gives 25, so
    /// revealing the item after the last ball never reads past the list.
    /// </summary>
    public int GetNextIndex( int currentindex ) {
        return ( currentindex + 1 < GetTypeCount() ) ? ( currentindex + 1 ) : GetTypeCount() - 1;
    }

    /// <summary>
    /// Switches the supply-tank slot from its locked look to the open one with the same
    /// CHECK/Collect rule as item creation, and enables its button. It reads m_SupplyTankItem,
    /// which is set only when the ball panel builds its items.
    /// </summary>
    public void ChekSupplyUnLock() {
        m_SupplyTankItem.m_ItemBut_LevelUpImage.gameObject.SetActive( false );
        m_SupplyTankItem.m_ItemBut_Text.rectTransform.anchoredPosition = new Vector2( 0, m_SupplyTankItem.m_ItemBut_Text.rectTransform.anchoredPosition.y );
        m_SupplyTankItem.m_ItemBut_Text.text = ( userdata.m_SupplyTankRewardIndex == 0 ) ? ( GameMain.instance.GetGameLanguageText( "CHECK" ) ) : ( ( userdata.m_SupplyTankRewardTime > 1f ) ? ( GameMain.instance.GetGameLanguageText( "CHECK" ) ) : ( GameMain.instance.GetGameLanguageText( "Collect" ) ) );
        m_SupplyTankItem.m_ItemBut_Text.color = m_SupplyTankItem.m_TextColor;
        m_SupplyTankItem.m_ItemButton.interactable = true;
    }
    private void ADDBallOnClick( UIBottomPanelItem currentitem, int index ) {
        currentitem.m_ItemButton.onClick.AddListener( () => { BallOnClick( index ); GameMain.instance.PlayButtonAudio(); } );
    }

    /// <summary>
    /// Slot 0 opens the supply tank. For a ball, when gold covers the discounted cost the cost is
    /// paid; an unbought ball is then spawned into the world, while a bought one is levelled up. A
    /// free level-up offer may follow, and the whole panel and top bar are refreshed.
    /// </summary>
    public void BallOnClick( int index ) {
        if ( index == 0 ) {
            GameMain.uiMain.m_UISupplyTank.Open();
        } else {
            if ( MathfExpand.Compare( userdata.gold, userdata.goldIndex, userdata.BallDiscountCost( index ), userdata.BallDiscountCostIndex( index ) ) ) {
                // SUB returns the new value and leaves its index in MathfSUBIndex, which becomes
                // goldIndex after CheckNum.
                userdata.gold = MathfExpand.SUB( userdata.gold, userdata.goldIndex, userdata.BallDiscountCost( index ), userdata.BallDiscountCostIndex( index ) );
                userdata.gold = MathfExpand.CheckNum( userdata.gold, userdata.goldIndex );
                userdata.goldIndex = MathfExpand.MathfSUBIndex;
                if ( userdata.unlockBall[index] ) {
                    // First purchase: spawns a BallBody at the origin under the world's ball list
                    // and gives it the base stats from BallBodyData[index]. The ball is registered
                    // at _CurrentBallList[index], and its stats are copied into userdata before
                    // the ball is marked as bought.
                    BallBody nowball = Instantiate( GameMain.instance._BallBody, Vector3.zero, Quaternion.identity );
                    nowball.transform.parent = GameMain.worldRoot._BallList.transform;
                    nowball._Sprite.sprite = GetBallSprite( index );
                    nowball._BallID = index;
                    nowball._Force = GameResInfo.instance.BallBodyData[index].speed;
                    nowball._Damage = GameResInfo.instance.BallBodyData[index].damage;
                    nowball._DamageIndex = GameResInfo.instance.BallBodyData[index].damageindex;
                    nowball._Cost = GameResInfo.instance.BallBodyData[index].cost;
                    nowball._CostIndex = GameResInfo.instance.BallBodyData[index].costindex;
                    nowball.UpdateBallInfo();
                    GameMain.worldRoot._CurrentBallList[index] = nowball;
                    userdata.currentBallDamage[index] = nowball._Damage;
                    userdata.currentBallDamageIndex[index] = nowball._DamageIndex;
                    userdata.currentBallCost[index] = nowball._Cost;
                    userdata.currentBallCostIndex[index] = nowball._CostIndex;
                    userdata.unlockBall[index] = false;
                    // Restyles the item from the purchase look to the level-up look and shows its
                    // level, damage and next cost.
                    m_ItemList[index].m_ItemBut_LevelUpImage.sprite = _LevelUpImage;
                    m_ItemList[index].m_ItemBut_LevelUpImage.color = m_YellowColor;
                    m_ItemList[index].m_ItemBut_Text.color = Color.white;
                    m_ItemList[index]._ItemLevelText.gameObject.SetActive( true );
                    m_ItemList[index]._ItemLevelText.text = "Level" + userdata.currentBallLevel[index];
                    m_ItemList[index]._ItemDamageText.color = m_ItemList[index]._StartColor;
                    m_ItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr( userdata.currentBallDamage[index], userdata.currentBallDamageIndex[index] );
                    m_ItemList[index].m_ItemBut_Text.text = GameMain.instance.GetCompanyStr( userdata.BallDiscountCost( index ), userdata.BallDiscountCostIndex( index ) );
                    // After any prestige, each bought ball overwrites the choice, so
                    // m_FreeUnlockBallItem ends on the item after the highest bought ball, or null
                    // when that ball is the last one.
                    if ( userdata.GetPrestigeCount() > 0 ) {
                        for ( int i = 1; i < userdata.unlockBall.Count; i++ ) {
                            if ( !userdata.unlockBall[i] ) {
                                if ( ( i + 1 ) < userdata.unlockBall.Count ) {
                                    GameMain.uiMain.m_FreeUnlockBallItem = m_ItemList[i + 1];
                                } else {
                                    GameMain.uiMain.m_FreeUnlockBallItem = null;
                                }
                            }
                        }
                    }
                    if ( index == 1 && userdata.currentBallLevel[index] == 1 ) {
                        m_ItemList[index]._FreeText.text = GameMain.instance.GetGameLanguageText( "TouchToUpgrade" );
                    }
                    userdata.SaveAsync();
                } else {
                    NewBallItemLevelUp( index );
                }
            }
            // Free level-up offer: when a bought ball can no longer be afforded and GameMain
            // allows an offer, the item shows "Lv +5". The permission flag is consumed, the
            // one-minute action starts, and any earlier ball offer is hidden, so uiMain tracks one
            // offered ball item at a time.
            if ( index != 0 && !MathfExpand.Compare( userdata.gold, userdata.goldIndex, userdata.BallDiscountCost( index ), userdata.BallDiscountCostIndex( index ) ) && !userdata.unlockBall[index] && GameMain.instance.BallADSFreeLevelUp() ) {
                m_ItemList[index]._FreeButton.gameObject.SetActive( true );
                m_ItemList[index]._FreeButton_Text.text = "  " + "Lv +5";
                m_ItemList[index]._IsFree = true;
                GameMain.instance.m_BallADSFreeLevelUp = false;
                GameMain.instance.m_OneMinAction.Start();
                if ( GameMain.uiMain.m_BallFreeItem != null ) {
                    GameMain.uiMain.m_BallFreeItem._IsFree = false;
                    GameMain.uiMain.m_BallFreeItem._FreeButton.gameObject.SetActive( false );
                }
                GameMain.uiMain.m_BallFreeItem = m_ItemList[index];
                GameController.instance.GADesignEvent( "adlvup_appear", -1 );
            }
            NewUpdateBallItemInfo();
            GameMain.uiMain.UpdateTopPanelInfo();
        }
    }

    /// <summary>
    /// The world levels the ball first, then the item texts are read back from userdata. Ball 1
    /// shows its free mask only while at level 1.
    /// </summary>
    public void NewBallItemLevelUp( int index ) {
        GameMain.worldRoot.BallLevelUp( index );
        m_ItemList[index]._ItemLevelText.text = "Level" + userdata.currentBallLevel[index];
        m_ItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr( userdata.currentBallDamage[index], userdata.currentBallDamageIndex[index] );
        m_ItemList[index].m_ItemBut_Text.text = GameMain.instance.GetCompanyStr( userdata.BallDiscountCost( index ), userdata.BallDiscountCostIndex( index ) );
        if ( index == 1 ) {
            if ( userdata.currentBallLevel[index] == 1 ) {
                m_ItemList[index]._FreeMask.SetActive( true );
                m_ItemList[index]._FreeText.text = GameMain.instance.GetGameLanguageText( "TouchToUpgrade" );
            } else {
                m_ItemList[index]._FreeMask.SetActive( false );
            }
        }
    }
    /// <summary>
    /// Restyles balls 1 onward from current gold. It reveals the item after each bought ball, makes
    /// affordable items red for a first purchase or green for a level-up and enables them, and
    /// greys and disables the rest. It then rewrites level, damage and cost. Slot 0 is skipped
    /// because the supply tank keeps its own state.
    /// </summary>
    public void NewUpdateBallItemInfo() {
        for ( int i = 1; i < m_ItemList.Count; i++ ) {
            if ( i == 1 ) {
                m_ItemList[i]._FreeText.text = GameMain.instance.GetGameLanguageText( !userdata.unlockBall[i] ? "TouchToUpgrade" : "TapHere" );
                m_ItemList[i]._FreeText.font = GameMain.uiMain.ChangeFont();
            }
            if ( !userdata.unlockBall[i] ) {
                m_ItemList[GetNextIndex( i )].CloseWhatMask();
            }
            if ( MathfExpand.Compare( userdata.gold, userdata.goldIndex, userdata.BallDiscountCost( i ), userdata.BallDiscountCostIndex( i ) ) ) {
                if ( userdata.unlockBall[i] )
                    m_ItemList[i].ChangeInRedButton();
                else
                    m_ItemList[i].ChangeInGreenButton();

                if ( !m_ItemList[i].m_ItemButton.interactable )
                    m_ItemList[i].m_ItemButton.interactable = true;
                // An affordable item shows the unlock icon for a first purchase and the level-up
                // icon otherwise; the not-affordable branch below uses the lock icon for a first
                // purchase.
                m_ItemList[i].m_ItemBut_LevelUpImage.sprite = ( userdata.unlockBall[i] ) ? ( _UnLockImage ) : ( _LevelUpImage );
                m_ItemList[i].m_ItemBut_LevelUpImage.color = m_YellowColor;
                m_ItemList[i].m_ItemBut_Text.color = m_ItemList[i].m_TextColor;
            } else {
                if ( m_ItemList[i].m_ItemButton.interactable )
                    m_ItemList[i].m_ItemButton.interactable = false;
                m_ItemList[i].m_ItemBut_LevelUpImage.sprite = ( userdata.unlockBall[i] ) ? ( _LockImage ) : ( _LevelUpImage );
                m_ItemList[i].m_ItemBut_LevelUpImage.color = m_ButtonDisColor;
                m_ItemList[i].m_ItemBut_Text.color = m_ButtonDisColor;
            }
            m_ItemList[i]._ItemLevelText.gameObject.SetActive( !userdata.unlockBall[i] );
            // Damage text takes the level text's colour until the ball is bought, then the item's
            // start colour.
            m_ItemList[i]._ItemDamageText.color = ( userdata.unlockBall[i] ) ? ( m_ItemList[i]._ItemLevelText.color ) : ( m_ItemList[i]._StartColor );
            m_ItemList[i]._ItemLevelText.text = "Level" + userdata.currentBallLevel[i];
            m_ItemList[i]._ItemDamageText.text = GameMain.instance.GetCompanyStr( userdata.currentBallDamage[i], userdata.currentBallDamageIndex[i] );
            m_ItemList[i].m_ItemBut_Text.text = GameMain.instance.GetCompanyStr( userdata.BallDiscountCost( i ), userdata.BallDiscountCostIndex( i ) );
        }
    }
    #endregion

    #region BigBall
    private void ADDBigBallOnClick( UIBottomPanelItem currentitem, int index ) {
        currentitem.m_ItemButton.onClick.AddListener( () => { BigBallOnClick( index ); GameMain.instance.PlayButtonAudio(); } );
    }
    /// <summary>
    /// A level-gated big ball whose level is reached opens the prestige tips panel for that index
    /// and counts the visit; the first visit also closes the tips. An affordable upgrade is paid
    /// and applied instead. A "Lv +1" free offer may follow, then the panel, top bar and prestige
    /// tips are refreshed.
    /// </summary>
    private void BigBallOnClick( int index ) {
        if ( userdata.level >= GameResInfo.instance.BigBallBodyData[index].needlevel && userdata.unlockBigBall[index] ) {
            GameMain.uiMain._PerstigeTipsPanel.m_Index = index;
            GameMain.uiMain.SwitchPerstigeTipsPanel( true );
            // m_PrestigeTipsIndex is 0 only before the first visit, because it is incremented on
            // every visit just after.
            if ( userdata.m_PrestigeTipsIndex == 0 ) {
                GameMain.uiMain.m_Tips.CloseTips();
            }
            userdata.m_PrestigeTipsIndex++;
            GameMain.uiMain.m_PrestigeTipsRed.SetActive( false );
        }
        if ( !userdata.unlockBigBall[index] && MathfExpand.Compare( userdata.gold, userdata.goldIndex, userdata.BigBallDiscountCost( index ), userdata.BigBallDiscountCostIndex( index ) ) ) {
            userdata.gold = MathfExpand.SUB( userdata.gold, userdata.goldIndex, userdata.BigBallDiscountCost( index ), userdata.BigBallDiscountCostIndex( index ) );
            userdata.gold = MathfExpand.CheckNum( userdata.gold, userdata.goldIndex );
            userdata.goldIndex = MathfExpand.MathfSUBIndex;
            NewBigBallItemLevelUp( index );
        }
        // Same free-offer pattern as for balls, but it grants one level and is tracked in
        // m_BigBallFreeItem, separately from the ball offer.
        if ( !MathfExpand.Compare( userdata.gold, userdata.goldIndex, userdata.BigBallDiscountCost( index ), userdata.BigBallDiscountCostIndex( index ) ) && !userdata.unlockBigBall[index] && GameMain.instance.BallADSFreeLevelUp() ) {
            m_ItemList[index]._FreeButton.gameObject.SetActive( true );
            m_ItemList[index]._FreeButton_Text.text = "  " + "Lv +1";
            m_ItemList[index]._IsFree = true;
            GameMain.instance.m_BallADSFreeLevelUp = false;
            GameMain.instance.m_OneMinAction.Start();
            if ( GameMain.uiMain.m_BigBallFreeItem != null ) {
                GameMain.uiMain.m_BigBallFreeItem._IsFree = false;
                GameMain.uiMain.m_BigBallFreeItem._FreeButton.gameObject.SetActive( false );
            }
            GameMain.uiMain.m_BigBallFreeItem = m_ItemList[index];
            GameController.instance.GADesignEvent( "adlvup_appear", -1 );
        }
        NewUpdateBigBallItemInfo();
        GameMain.uiMain.UpdateTopPanelInfo();
        GameMain.uiMain.CheckmPrestigeTips();
    }
    /// <summary>
    /// Levels the big ball in the world, then reads its level, damage and next discounted cost back
    /// into the item.
    /// </summary>
    public void NewBigBallItemLevelUp( int index ) {
        GameMain.worldRoot.BigBallLevelUp( index );
        m_ItemList[index]._ItemLevelText.text = "Level" + userdata.currentBigBallLevel[index];
        m_ItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr( userdata.currentBigBallDamage[index], userdata.currentBigBallDamageIndex[index] );
        m_ItemList[index].m_ItemBut_Text.text = GameMain.instance.GetCompanyStr( userdata.BigBallDiscountCost( index ), userdata.BigBallDiscountCostIndex( index ) );
    }

    /// <summary>
    /// Sets each big ball to one of three states. Upgrade track (unlockBigBall false): green,
    /// reveals the next item, and is disabled when Compare ranks the cost ahead of gold, with cost
    /// passed first here. Gate reached: red with the unlock icon. Still gated: lock icon and
    /// disabled.
    /// </summary>
    public void NewUpdateBigBallItemInfo() {
        for ( int i = 0; i < m_ItemList.Count; i++ ) {
            if ( !userdata.unlockBigBall[i] ) {
                m_ItemList[GetNextIndex( i )].CloseWhatMask();
                m_ItemList[i].ChangeInGreenButton();
                m_ItemList[i].m_ItemBut_LevelUpImage.sprite = _LevelUpImage;
                if ( MathfExpand.Compare( userdata.BigBallDiscountCost( i ), userdata.BigBallDiscountCostIndex( i ), userdata.gold, userdata.goldIndex ) ) {
                    m_ItemList[i].m_ItemButton.interactable = false;
                    m_ItemList[i].m_ItemBut_LevelUpImage.color = m_ButtonDisColor;
                    m_ItemList[i].m_ItemBut_Text.color = m_ButtonDisColor;
                } else {
                    m_ItemList[i].m_ItemButton.interactable = true;
                    m_ItemList[i].m_ItemBut_LevelUpImage.color = m_YellowColor;
                    m_ItemList[i].m_ItemBut_Text.color = Color.white;
                }
            } else if ( userdata.level >= GameResInfo.instance.BigBallBodyData[i].needlevel ) {
                m_ItemList[i].ChangeInRedButton();
                m_ItemList[i].m_ItemButton.interactable = true;
                m_ItemList[i].m_ItemBut_LevelUpImage.sprite = _UnLockImage;
                m_ItemList[i].m_ItemBut_LevelUpImage.color = m_YellowColor;
                m_ItemList[i].m_ItemBut_Text.color = Color.white;
            } else {
                m_ItemList[i].m_ItemButton.interactable = false;
                m_ItemList[i].m_ItemBut_LevelUpImage.sprite = _LockImage;
                m_ItemList[i].m_ItemBut_LevelUpImage.color = m_ButtonDisColor;
                m_ItemList[i].m_ItemBut_Text.color = m_ButtonDisColor;
            }
        }
    }

    #endregion

    #region Shop && Setting
    private void ADDShopOnClick( UIBottomPanelItem currentitem, int index ) {
        currentitem.m_ItemButton.onClick.AddListener( () => { ShopOnClick( currentitem, index ); GameMain.instance.PlayButtonAudio(); } );
    }
    /// <summary>
    /// Slot 0 buys ad removal; on result type 1 the flag is stored, the button disabled, and the
    /// banner closed. Every other slot buys the diamond pack ShopInfo[index - 1].
    /// </summary>
    private void ShopOnClick( UIBottomPanelItem item, int index ) {
        if ( index < 1 ) {
            if ( index == 0 ) {
                GameController.instance.m_Purchaser.DoIapPurchase( 0, ( type ) => {
                    if ( type == 1 ) {
                        userdata.removeADS = true;
                        item.m_ItemButton.interactable = false;
                        UnityADSClass.m_Instance.CloseBanner();
                        GameController.instance.GADesignEvent( "click_remove_ads : " + GameMain.instance.GetLevelInterval( userdata.level ), -1 );
                    }
                } );
            }
        } else {
            // m_ADSPlaying stays true from the start of the purchase until its callback, which
            // clears it whatever the result.
            UnityADSClass.m_Instance.m_ADSPlaying = true;
            GameController.instance.m_Purchaser.DoIapPurchase( index, ( type ) => {
                if ( type == 1 ) {
                    // On success, the collect animation is primed from the old balance, the pack's
                    // multiple is added to gameGold, and the gain is reported to GameAnalytics as
                    // a Diamond source resource.
                    GameMain.uiMain._CollectMask.SaveGameGoldLerpData( userdata.gameGold, userdata.gameGold + GameResInfo.instance.ShopInfo[index - 1].multiple, GameResInfo.instance.ShopInfo[index - 1].multiple );
                    GameMain.uiMain._CollectMask.OpenPanel( 2 );
                    userdata.gameGold += GameResInfo.instance.ShopInfo[index - 1].multiple;
                    GameAnalyticsSDK.GameAnalytics.NewResourceEvent( GameAnalyticsSDK.GAResourceFlowType.Source, "Diamond", GameResInfo.instance.ShopInfo[index-1].multiple, "Consumable", "Diamond" + GameResInfo.instance.ShopInfo[index - 1].multiple );
                    GameController.instance.GADesignEvent( "buy_event : Type-Diamond" + GameResInfo.instance.ShopInfo[index - 1].multiple + " : " + GameMain.instance.GetLevelInterval( userdata.level ), -1 );
                }
                // Always sends the purchase status to the Android side, as JSON with the entry's
                // price text and the callback's type.
                UnityADSClass.m_Instance.ToAndroidMessage( "{\"type\":\"purchase\",\"price\":" + GameResInfo.instance.ShopInfo[index - 1].pricetext + ",\"status\" :" + type + "}" );
                UnityADSClass.m_Instance.m_ADSPlaying = false;
            } );
        }
    }

    private void ADDSettingOnClick( UIBottomPanelItem currentitem, int index ) {
        currentitem.m_ItemButton.onClick.AddListener( () => { SettingOnClick( index ); GameMain.instance.PlayButtonAudio(); } );
    }

    /// <summary>
    /// Slot 1 toggles sound and updates its label and icon; slot 2 shows the agreement object. Slot
    /// 0 uses the dropdown, since its button is hidden at creation.
    /// </summary>
    private void SettingOnClick( int index ) {
        if ( index == 1 ) {
            userdata.audio = !userdata.audio;
            m_ItemList[index].m_ItemBut_Text.text = GameMain.instance.GetSwtichAuidoText( userdata.audio );
            m_ItemList[index]._ItemImage.sprite = GetAudioSprite( userdata.audio );
        } else if ( index == 2 ) {
            GameMain.uiMain.EUAgreement.SetActive( true );
        }
    }
    #endregion


    #region FreeGameGlod
    /// <summary>
    /// Restores the free-diamond slot's available layout. The button is switched on only when it
    /// was off, and then only if a video ad is ready, so a button that is already enabled is left
    /// as it is.
    /// </summary>
    public void FreeDiamondOpen() {
        m_FreeGameGoldItem.m_ItemBut_LevelUpImage.color = m_FreeGameGoldItem.m_TextColor;
        m_FreeGameGoldItem.m_ItemBut_LevelUpImage.sprite = GameMain.uiMain.m_FreeDStartImage;
        m_FreeGameGoldItem.m_ItemBut_LevelUpImage.rectTransform.sizeDelta = new Vector2( 65f, 80f );
        m_FreeGameGoldItem.m_ItemBut_LevelUpImage.rectTransform.anchoredPosition = new Vector2( -95f, 0f );
        m_FreeGameGoldItem.m_ItemBut_Text.text = userdata.currentfreeCount + "/" + userdata.freeCount;
        m_FreeGameGoldItem.m_ItemBut_Text.color = m_FreeGameGoldItem.m_TextColor;
        if ( !m_FreeGameGoldItem.m_ItemButton.interactable ) {
            m_FreeGameGoldItem.m_ItemButton.interactable = UnityADSClass.m_Instance.m_HasVideoADS;
        }
    }

    /// <summary>
    /// Switches the slot to the countdown layout, showing freeRefreshTime through FloatInHMS, and
    /// disables the button.
    /// </summary>
    public void FreeDiamondClose() {
        m_FreeGameGoldItem.m_ItemBut_LevelUpImage.color = m_ButtonDisColor;
        m_FreeGameGoldItem.m_ItemBut_LevelUpImage.rectTransform.sizeDelta = new Vector2( 80f, 80f );
        m_FreeGameGoldItem.m_ItemBut_LevelUpImage.rectTransform.anchoredPosition = new Vector2( -95, 5 );
        m_FreeGameGoldItem.m_ItemBut_LevelUpImage.sprite = GameMain.uiMain.m_FreerChangeImage;
        m_FreeGameGoldItem.m_ItemBut_Text.text = GameMain.instance.FloatInHMS( userdata.freeRefreshTime );
        m_FreeGameGoldItem.m_ItemBut_Text.color = m_ButtonDisColor;
        if ( m_FreeGameGoldItem.m_ItemButton.interactable ) {
            m_FreeGameGoldItem.m_ItemButton.interactable = false;
        }
    }
    #endregion

    #region Languege
    /// <summary>
    /// Stores the chosen option index as the language both in userdata and, cast to GameLanguage,
    /// in GameMain, so the dropdown order has to follow that enum. It then asks uiMain to
    /// relocalize.
    /// </summary>
    private void DropdownValueChanged( Dropdown dropdown, UIBottomPanelItem item ) {
        userdata.currentGameLanguage = dropdown.value;
        GameMain.instance._CurrentGameLanguage = ( GameLanguage )dropdown.value;
        item._ItemImage.sprite = GetLanguageSprite( dropdown.value );
        GameMain.uiMain.UpdateGameLanguage();
    }
    #endregion
    #region UpdateItem
    /// <summary>
    /// Item count per _ID: 10, 26, 5, 8 and 3; unknown ids give 0 and build no items.
    /// </summary>
    private int GetTypeCount() {
        if ( _ID == 0 ) {
            return 10;
        }
        if ( _ID == 1 ) {
            return 26;
        }
        if ( _ID == 2 ) {
            return 5;
        }
        if ( _ID == 3 ) {
            return 8;
        }
        if ( _ID == 4 ) {
            return 3;
        }
        return 0;
    }
    /// <summary>
    /// Reapplies fonts and localized texts to every item after a language change. It indexes
    /// m_ItemList up to GetTypeCount(), so the items must already be built. Texts showing numbers
    /// or countdowns are left alone; the income button keeps its timer while m_InComeDelay is
    /// positive.
    /// </summary>
    public void UpdateGameLanguage() {
        for ( int i = 0; i < GetTypeCount(); i++ ) {
            m_ItemList[i]._ItemNameText.font = GameMain.uiMain.ChangeFont();
            m_ItemList[i].m_ItemBut_Text.font = GameMain.uiMain.ChangeFont();
            m_ItemList[i]._ItemDamageText.font = GameMain.uiMain.ChangeFont();
            m_ItemList[i].m_ExtraText.font = GameMain.uiMain.ChangeFont();
            switch ( _ID ) {
            case 0:
                m_ItemList[i]._ItemNameText.text = GetBoostersName( i );
                if ( i < 2 ) {
                    m_ItemList[i].m_ItemBut_Text.text = GameMain.instance.GetGameLanguageText( ( i == 0 ? userdata.AutoATKTime : userdata.PowerDoubleTime ) > 0 ? "Extend" : "Boost" );
                }
                if ( i == 2 && userdata.m_InComeDelay <= 0 ) {
                    m_ItemList[i].m_ItemBut_Text.text = GameMain.instance.GetGameLanguageText( "Boost" );
                }
                if ( i > 3 && i < 7 ) {
                    m_ItemList[i]._ItemDamageText.text = GameMain.instance.GetGameLanguageText( "Permanent" );
                }
                break;
            case 1:
                if ( i == 0 ) {
                    m_ItemList[i]._ItemLevelText.font = GameMain.uiMain.ChangeFont();
                }
                m_ItemList[i]._ItemNameText.text = GetBallName( i );
                break;
            case 2:
                m_ItemList[i]._ItemNameText.text = GetBigBallName( i );
                break;
            case 3:
                m_ItemList[i]._ItemNameText.text = GetShopItemName( i );
                if ( i > 0 ) {
                    m_ItemList[i].m_ExtraText.text = GameMain.instance.GetGameLanguageText( "EXtra" ) + " " + ( GameResInfo.instance.ShopInfo[i - 1].multiple / 2 );
                }
                break;
            case 4:
                if ( i == 0 ) {
                    m_ItemList[i]._ItemNameText.text = GameMain.instance.GetGameLanguageText( "Language" );
                }
                if ( i == 1 ) {
                    m_ItemList[i]._ItemNameText.text = GameMain.instance.GetGameLanguageText( "Mute" );
                    m_ItemList[i].m_ItemBut_Text.text = GameMain.instance.GetSwtichAuidoText( userdata.audio );
                }
                if ( i == 2 ) {
                    m_ItemList[i]._ItemNameText.text = GameMain.instance.GetGameLanguageText( "Privacy" );
                    m_ItemList[i].m_ItemBut_Text.text = GameMain.instance.GetGameLanguageText( "Check" );
                }
                break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Puts a big-ball item into the level-up look, coloured by whether gold covers the stored
    /// currentBigBallCost. It also shows the item's level, damage and that cost.
    /// </summary>
    public void UpdatePrestigeItemComponent( int index ) {
        m_ItemList[index].m_ItemBut_LevelUpImage.sprite = _LevelUpImage;
        if ( MathfExpand.Compare( userdata.gold, userdata.goldIndex, userdata.currentBigBallCost[index], userdata.currentBigBallCostIndex[index] ) ) {
            m_ItemList[index].m_ItemBut_LevelUpImage.color = m_YellowColor;
            m_ItemList[index].m_ItemBut_Text.color = Color.white;
        } else {
            m_ItemList[index].m_ItemBut_LevelUpImage.color = m_ButtonDisColor;
            m_ItemList[index].m_ItemBut_Text.color = m_ButtonDisColor;
        }
        m_ItemList[index]._ItemLevelText.gameObject.SetActive( true );
        m_ItemList[index]._ItemLevelText.text = "Level" + userdata.currentBigBallLevel[index];

        m_ItemList[index]._ItemDamageText.color = m_ItemList[index]._StartColor;
        m_ItemList[index]._ItemDamageText.text = GameMain.instance.GetCompanyStr( userdata.currentBigBallDamage[index], userdata.currentBigBallDamageIndex[index] );
        m_ItemList[index].m_ItemBut_Text.text = GameMain.instance.GetCompanyStr( userdata.currentBigBallCost[index], userdata.currentBigBallCostIndex[index] );
    }

    #region UPDATE


    /// <summary>
    /// Resets the save data and the world, then clears every free-offer marker on uiMain (unlock
    /// candidate, ball and big-ball free items) so no old item keeps a free button. The top bar is
    /// refreshed and both ball panels restyled, and ball 1 gets its free mask back with the "Tap
    /// Here" prompt.
    /// </summary>
    public void CreateNewGame() {
        userdata.CreateNewGame();
        GameMain.worldRoot.CreateNewGame();
        if ( GameMain.uiMain.m_FreeUnlockBallItem != null ) {
            GameMain.uiMain.m_FreeUnlockBallItem.OpenFreeUnlockButton( false );
            GameMain.uiMain.m_FreeUnlockBallItem = null;
        }
        if(GameMain.uiMain.m_BallFreeItem!=null) {
            GameMain.uiMain.m_BallFreeItem._IsFree = false;
            GameMain.uiMain.m_BallFreeItem._FreeButton.gameObject.SetActive( false );
            GameMain.uiMain.m_BallFreeItem._FreeMask.SetActive( false );
        }
        // Cleared after the null check as well, so neither reference outlives the reset.
        GameMain.uiMain.m_BallFreeItem = null;
        if ( GameMain.uiMain.m_BigBallFreeItem != null ) {
            GameMain.uiMain.m_BigBallFreeItem._IsFree = false;
            GameMain.uiMain.m_BigBallFreeItem._FreeButton.gameObject.SetActive( false );
            GameMain.uiMain.m_BigBallFreeItem._FreeMask.SetActive( false );
        }
        GameMain.uiMain.m_BigBallFreeItem = null;
        GameMain.uiMain.UpdateTopPanelInfo();

        GameMain.uiMain.GetBallPanel().NewUpdateBallItemInfo();
        GameMain.uiMain.GetBallPanel().m_ItemList[1]._FreeMask.SetActive( true );
        GameMain.uiMain.GetBallPanel().m_ItemList[1]._FreeText.text = "Tap Here";
        GameMain.uiMain.GetBigBallPanel().NewUpdateBigBallItemInfo();
    }
    #endregion
}
