/*
 * Connects the game to an Android-side ad layer: requests leave as JSON strings through the
 * current Unity activity, and replies come back as JSON strings into receivedAdMsg. The class
 * keeps three availability flags (banner, interstitial, video) that cache-status replies update
 * and that ShowADS clears on each show. It remembers the place of the last full-screen request in
 * m_AdPlace and holds the callbacks of the latest request. When a play result arrives,
 * receivedAdMsg routes it by m_AdPlace to reward methods that add gold, buffs or diamonds and
 * clear m_ADSPlaying. m_AdPlace and the callbacks must be stored before the reply arrives, because
 * replies carry no place.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GameBasic;
using GameAnalyticsSDK;
using UnityEngine.Events;

public class UnityADSClass : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null until this component has awoken, and a second instance would
    /// replace the first.
    /// </summary>
    public static UnityADSClass m_Instance;
    void Awake()
    {
        m_Instance = this;
        // In edit-test mode both full-screen flags start true, so routing that needs a ready ad
        // takes its ad path without any Android reply.
        if (GameController.instance.m_EditTest)
        {
            m_HasScreenADS = true;
            m_HasVideoADS = true;
        }
    }
    public void OpenDeBug(string str)
    {
        // int.Parse throws on text that is not an integer; any nonzero value turns debug output on
        // and only 0 turns it off.
        int value = int.Parse(str);
        if (value == 0)
            DeBug.m_OpenDeBug = false;
        else
            DeBug.m_OpenDeBug = true;
    }
    public void ToAndroidMessage(string str)
    {
        // Calls the Java method named "logEvent" on the activity, passing str through unchanged.
        this.MessageToAndroid("logEvent", str);
    }

    public void MessageToAndroid(string name, object[] message)
    {
        // Both Java wrappers are disposed by the using blocks after the call; the activity must
        // define a method with this name that accepts these arguments.
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            obj_Activity.Call(name, message);
    }

    public void MessageToAndroid(string name, string message)
    {
        // Every request this class sends goes through this overload, with a JSON string as the
        // single argument.
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            obj_Activity.Call(name, message);
        
    }
    /// <summary>
    /// adType 0 is the banner, 1 the interstitial and 2 the video, matching the flag each case
    /// clears. Clearing the flag marks that cached ad as used until a cache message with hasAd 1
    /// sets it again.
    /// </summary>
    public void ShowADS(int adType, int adPlace)
    {
        // Plays are counted only once the prestige count is above zero; UserData.instance may be
        // null here.
        if(UserData.instance!=null&& UserData.instance.GetPrestigeCount()>0)
        {
            UserData.instance.m_PlayADSCount++;
        }
        // A banner shows beside the game: its place is where it shows, not a reward's, and it
        // does not take the player away.
        if (adType != 0)
        {
            m_AdPlace = adPlace;
            m_ADSPlaying = true;
        }
        switch (adType)
        {
            case 0:
                m_HasBanner = false;
                break;

            case 1:
                m_HasScreenADS = false;
                break;

            case 2:
                m_HasVideoADS = false;
                break;
            default:
                break;
        }
        // Buttons follow m_HasVideoADS, which is false right after a video request, so they turn
        // off until a new video is cached. The free-gold button also needs currentfreeCount of at
        // least 1.
        if(!GameController.instance.m_EditTest)
        {
            GameMain.uiMain.GetBoostersPanel().m_PowerItem.m_ItemButton.interactable = m_HasVideoADS;
            GameMain.uiMain.GetBoostersPanel().m_Income.m_ItemButton.interactable = m_HasVideoADS;
            GameMain.uiMain.GetBoostersPanel().m_AutoATKItem.m_ItemButton.interactable = m_HasVideoADS;
            GameMain.uiMain.GetBoostersPanel().m_FreeGameGoldItem.m_ItemButton.interactable = UserData.instance.currentfreeCount >= 1 ? m_HasVideoADS : false;
        }
        // For ShowADS(2, 7) the payload is a JSON object with adType 2 and adPlace 7, sent as the
        // argument of the "showAds" Java method.
        JSONObject jsonInfo = new JSONObject();
        jsonInfo.AddField("adType", adType);
        jsonInfo.AddField("adPlace", adPlace);
        //Android 函数
        MessageToAndroid("showAds", jsonInfo.ToString());
    }
    /// <summary>
    /// 展示广告
    /// </summary>
    /// <param name="adPlace"></param>
    /// <param name="notADSCallBack"></param>
    public void ShowADSAndReward(int adPlace, Action notADSCallBack = null)
    {
        // Picks, in order, a purchase skip, an edit-test grant, an offline grant, a video, an
        // interstitial, or a grant without any ad. Example: place 3 with no video but an
        // interstitial ready falls through every branch and does nothing.
        DeBug.LogError("ReMoveADS : " + UserData.instance.removeADS + " ;  NotNetWork : " + GameController.instance.NotNetWork()+ " ; m_HasVideoADS : "+m_HasVideoADS+ " ; m_HasScreenADS : "+ m_HasScreenADS+ " ; adPlace : "+ adPlace);

        // Overwritten on each call, so only the latest request's callback is kept; receivedAdMsg
        // calls it for places 10 and 11 when the reward is nonzero.
        m_NotADSCallBack = notADSCallBack;
        // With ads removed or a subscription, places 2, 8 and 9 skip the ad and run only the
        // callback. Every other place continues and can still show an ad.
        if (UserData.instance.removeADS || UserData.instance.m_IsSubscription)
        {
            switch (adPlace)
            {
                case 2:
                case 8:
                case 9:
                    if (notADSCallBack != null)
                        notADSCallBack.Invoke();
                    return;
                default:
                    break;
            }
        }
        // Grants the rewards directly as if a reward of 1 had arrived. Place 8 passes adType 2, so
        // it takes the doubled collect path.
        if (GameController.instance.m_EditTest)
        {
            switch (adPlace)
            {
                case 2://点击离线
                    OfflineCollect(1, 1);
                    break;
                case 3://双倍奖励
                    OfflineCollectDouble(1);
                    break;
                case 4://自动攻击
                    GetBuff(4, 1);
                    break;
                case 5://2倍攻击速度
                    GetBuff(5, 1);
                    break;
                case 6:
                    GetBuff(6, 1);
                    break;
                case 7://钻石
                    GetFreeDiamonds(1);
                    break;
                case 8://宝箱
                    CollectADSReward(2, 1, false);
                    break;
                case 9://开冰块
                    RamdomReward(1, false);
                    break;
                case 10://新手特权-收益
                    notADSCallBack();
                    break;
                case 11://新手特权-到时间
                    notADSCallBack();
                    break;
                default:
                    break;
            }
            return;
        }
        // With no network, places 2, 8, 9 and 10 run the callback; other places do nothing. Either
        // way the method returns here.
        if (GameController.instance.NotNetWork())
        {
            switch (adPlace)
            {
                case 2:
                case 8:
                case 9:
                case 10:
                    if (notADSCallBack != null)
                        notADSCallBack.Invoke();
                    break;
                default:
                    break;
            }
            return;
        }
        // Places 4, 5, 6, 7, 10 and 101 stamp the current local time into UserData.version before
        // any ad is tried.
        if (adPlace == 4 || adPlace == 5 || adPlace == 6 || adPlace == 7 || adPlace == 10 || adPlace == 101)
        {
            UserData.instance.version = DateTime.Now.ToString();
        }
        // Video is preferred for every place except 2. Place 2 gets an interstitial when one is
        // ready and is otherwise paid at once through OfflineCollect(1, 1).
        if (m_HasVideoADS && adPlace != 2)
        {
            ShowADS(2, adPlace);
            return;
        }
        else if(m_HasScreenADS)
        {
            // Only places 2, 8 and 9 may use an interstitial. Other places skip to the fallback
            // below.
            switch (adPlace)
            {
                case 2:
                case 8:
                case 9:
                    ShowADS(1, adPlace);
                    return;
                default:
                    break;
            }
        }
        else if(adPlace==2)
        {
            OfflineCollect(1, 1);
            return;
        }
        // Grants without an ad when either flag is false. Example: place 8 with neither ad ready
        // calls CollectADSReward(1, 1, true), which saves the current gold once.
        if(!m_HasScreenADS || !m_HasVideoADS)
        {
            switch (adPlace)
            {
                case 2:
                    OfflineCollect(1, 1);
                    break;
                case 8:
                    CollectADSReward(1, 1, true);
                    break;
                case 9:
                    RamdomReward(1, true);
                    break;
                case 10:
                    notADSCallBack();
                    GameController.instance.GADesignEvent("adlvup_click : ADSType-NoAD", -1);
                    break;
                case 11:
                    notADSCallBack();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// True from a full-screen ShowADS until a reward method or a play-status reply clears it;
    /// banners never set it.
    /// </summary>
    public bool m_ADSPlaying = false;

    public bool m_HasBanner = false;
    public bool m_HasScreenADS = false;
    public bool m_HasVideoADS = false;
    /// <summary>
    /// Place of the last full-screen request. receivedAdMsg reads it to choose the reward, and
    /// banner requests leave it unchanged.
    /// </summary>
    public int m_AdPlace = 0;

    Action m_NotADSCallBack;

    /// <summary>
    /// Created only when the banner is not cached; Update ticks it, and its action asks Android
    /// again through "isLoaded" and then clears the field.
    /// </summary>
    TimedAction m_BannerAction;

    /// <summary>
    /// Set by NewShowVideoADS, NewShowInteritals and ShowVedioOrInteritals. Each is invoked at most
    /// once and then nulled, so a late or repeated reply does not fire it again.
    /// </summary>
    UnityAction m_SuccessCallBack;
    UnityAction m_FailureCallBack;
    UnityAction m_NoADSCallBack;

    void Update()
    {
        if (m_BannerAction != null)
        {
            m_BannerAction.Update();
        }
    }

    /// <summary>
    /// Reads msgType and adType as numbers cast to int. msgType 0 updates cache flags, 1 handles a
    /// rewarded result and 2 a non-rewarded play status; other values are ignored.
    /// </summary>
    public void receivedAdMsg(string message) {
        DeBug.LogError("Android Message : "+ message);
        JSONObject obj = new JSONObject(message);
        int msgType = (int)obj["msgType"].n;
        int adType = (int)obj["adType"].n;

        if (msgType == 0)
        {
            //缓存状态
            int hasAd = (int)obj["hasAd"].n;
            switch (adType)
            {
                case 0:

                    // With hasAd 0, the banner is re-queried through the TimedAction. With hasAd
                    // 1, the banner is shown at the bottom centre unless ads are removed or
                    // subscribed. Other hasAd values leave the flag unchanged.
                    if (hasAd == 0)
                    {
                        m_HasBanner = false;
                        m_BannerAction = new TimedAction(delegate
                        {
                            MessageToAndroid("isLoaded", "{\"adType\": 0}");
                            m_BannerAction = null;
                        }, 5, 5);
                    }
                    else if (hasAd == 1)
                    {
                        m_HasBanner = true;
                        if (!UserData.instance.removeADS && !UserData.instance.m_IsSubscription)
                        {
                            ShowADS(0, Banner_Positon.BOTTOM_CENTER);
                        }
                    }
                    DeBug.LogError("Banner Is Ready? " + m_HasBanner);
                    break;
                case 1:
                    if (hasAd == 0)
                    {
                        m_HasScreenADS = false;
                    }
                    else if (hasAd == 1)
                    {
                        m_HasScreenADS = true;
                    }
                    DeBug.LogError("ScreenADS Is Ready? " + m_HasScreenADS);
                    break;
                case 2:
                    if (hasAd == 0)
                    {
                        m_HasVideoADS = false;
                        // Guarded so that a cache message arriving while the main UI or its bottom
                        // panels are absent does not touch the booster buttons.
                        if (GameMain.instance != null && GameMain.uiMain != null && GameMain.uiMain._BottomPanels.Count > 0)
                        {
                            GameMain.uiMain.GetBoostersPanel().m_PowerItem.m_ItemButton.interactable = false;
                            GameMain.uiMain.GetBoostersPanel().m_Income.m_ItemButton.interactable = false;
                            GameMain.uiMain.GetBoostersPanel().m_AutoATKItem.m_ItemButton.interactable = false;
                            GameMain.uiMain.GetBoostersPanel().m_FreeGameGoldItem.m_ItemButton.interactable = UserData.instance.currentfreeCount >= 1 ? m_HasVideoADS : false;
                        }
                    }
                    else if (hasAd == 1)
                    {
                        m_HasVideoADS = true;
                        if (GameMain.instance != null && GameMain.uiMain != null)
                        {
                            // The bottom-panel count guards only the booster buttons; the
                            // five-collect button below is enabled whenever uiMain exists.
                            if (GameMain.uiMain._BottomPanels.Count > 0)
                            {
                                GameMain.uiMain.GetBoostersPanel().m_PowerItem.m_ItemButton.interactable = true;
                                GameMain.uiMain.GetBoostersPanel().m_Income.m_ItemButton.interactable = true;
                                GameMain.uiMain.GetBoostersPanel().m_AutoATKItem.m_ItemButton.interactable =  true;
                                GameMain.uiMain.GetBoostersPanel().m_FreeGameGoldItem.m_ItemButton.interactable = UserData.instance.currentfreeCount >= 1 ? m_HasVideoADS : false;
                            }
                            if (GameMain.uiMain._CollectMask != null)
                                GameMain.uiMain._CollectMask._DoubleGoldButton.interactable = true;
                            GameMain.uiMain.m_FiveCollectMask.m_FiveCollectButton.interactable = true;
                        }
                    }
                    DeBug.LogError("VideoADS Is Ready? " + m_HasVideoADS);
                    break;
                default:
                    break;
            }
        }
        else if (msgType == 1)
        {
            //Ad播放（激励）状态
            int reward = (int)obj["reward"].n;
            // The success or failure callback runs, and then the place routing below also runs for
            // the same reply. Example: for place 102 from NewShowVideoADS no case matches, so only
            // the callback acts.
            if (reward == 1)
            {
                if (m_SuccessCallBack != null)
                {
                    m_SuccessCallBack.Invoke();
                    m_SuccessCallBack = null;
                }
            }
            else
            {
                if (m_FailureCallBack != null)
                {
                    m_FailureCallBack.Invoke();
                    m_FailureCallBack = null;
                }
            }
            m_ADSPlaying = false;
            // Place 2 passes adType through, so a rewarded video (adType 2, reward 1) pays twice
            // the pending gold. Place 9 pays its reward whatever the reward value.
            switch (m_AdPlace)
            {
                case 2:
                    OfflineCollect(adType, reward);
                    break;
                case 3:
                    if (reward != 0)
                        OfflineCollectDouble(1);
                    break;
                case 4:
                case 5:
                case 6:
                    GetBuff(m_AdPlace, reward);
                    break;
                case 7:
                    GetFreeDiamonds(reward);
                    break;
                case 8:
                    CollectADSReward(adType, reward);
                    break;
                case 9:
                    RamdomReward(adType, false);
                    break;
                case 10:
                    // Places 10 and 11 call the stored callback only when rewarded; a null
                    // callback is skipped.
                    if (m_NotADSCallBack != null&&reward!=0)
                        m_NotADSCallBack();
                    break;
                case 11:
                    if (m_NotADSCallBack != null && reward != 0)
                        m_NotADSCallBack();
                    break;
                default:
                    break;
            }
        }
        else if (msgType == 2)
        {
            //Ad播放（非激励）状态
            int adPlayStatus = (int)obj["adPlayStatus"].n;
            int adPlatform = (int)obj["adPlatform"].n;
            // adPlayStatus 0 settles the play and clears m_ADSPlaying. Status 1 with a full-screen
            // adType sets m_ADSPlaying, and other values change nothing.
            if (adPlayStatus == 0)
            {
                // When adPlatform is not -1, only interstitials (adType 1) are paid here, at
                // places 2, 8 and 9. A video at these places is paid through msgType 1 instead.
                if (adPlatform != -1)
                {
                    if (adType == 1 && m_AdPlace == 2)
                    {
                        OfflineCollect(adType, 1);
                    }
                    else if (adType == 1 && (m_AdPlace == 8))
                    {
                        CollectADSReward(adType, 1);
                    }
                    else if (adType == 1 && (m_AdPlace == 9))
                    {
                        RamdomReward(adType, false);
                    }
                }
                if (adPlatform != -1)
                { 
                    // Place 101 comes from NewShowInteritals or ShowVedioOrInteritals, and only
                    // its success callback runs. Example: an interstitial there with platform 3
                    // skips the block above and fires the callback.
                    if(adType == 1 && m_AdPlace == 101)
                    {
                        if (m_SuccessCallBack != null)
                        {
                            m_SuccessCallBack.Invoke();
                            m_SuccessCallBack = null;
                        }

                    }
                }
                // With adPlatform -1, any full-screen type is paid at places 2, 8 and 9, and the
                // success callback then runs for every place. A video (adType 2) therefore pays
                // twice.
                if (adPlatform == -1)
                {
                    if(adType >= 1)
                    {
                        if(m_AdPlace == 2)
                        {
                            OfflineCollect(adType, 1);
                        }
                        else if(m_AdPlace == 8)
                        {
                            CollectADSReward(adType, 1);
                        }
                        else if (m_AdPlace == 9)
                        {
                            RamdomReward(adType, true);
                        }
                        if (m_SuccessCallBack != null)
                        {
                            m_SuccessCallBack.Invoke();
                            m_SuccessCallBack = null;
                        }
                    }
                    
                }
                m_ADSPlaying = false;
            }
            else if (adPlayStatus == 1 && adType > 0)
            {
                m_ADSPlaying = true;
                DeBug.LogError("接受Android信息 m_ADSPlaying = "+m_ADSPlaying);
            }
        }
    }
    
    //离线金币
    public void OfflineCollect(int adType, int reward)
    {
        // Returns with nothing pending, leaving the collect mask open and m_ADSPlaying unchanged.
        if (UserData.instance._TotalDamage <= 0)
        {
            return;
        }

        // Reward 0 adds the pending gold once with a 20-coin effect. Otherwise the gold is
        // multiplied by adType, so 1 pays 1x and 2 pays 2x with an 80-coin effect.
        if (reward == 0)
        {
            GameMain.worldRoot.StartGoldEffectOBJ(20, GameMain.uiMain._CollectMask._GoldText.transform.position, GameMain.uiMain._AssetsImage.transform.position, true);
            GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage, UserData.instance._TotalDamageIndex, 1.5f);
            // Gold is kept as a value plus an index. The index paired with ADD's result is read
            // from MathfExpand.ADDIndex straight after, so nothing should run between these two
            // lines.
            UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold,UserData.instance.goldIndex, UserData.instance._TotalDamage, UserData.instance._TotalDamageIndex);
            UserData.instance.goldIndex = MathfExpand.ADDIndex;
        }
        else
        {
            GameMain.worldRoot.StartGoldEffectOBJ(adType == 1 ? 20 : 80, GameMain.uiMain._CollectMask._GoldText.transform.position, GameMain.uiMain._AssetsImage.transform.position, true);
            GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage * adType, UserData.instance._TotalDamageIndex, 1.5f);
            UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage * adType, UserData.instance._TotalDamageIndex);
            UserData.instance.goldIndex = MathfExpand.ADDIndex;
        }
        // Pending gold is zeroed after payment, so a second call returns at the guard above.
        UserData.instance._TotalDamage = 0;
        UserData.instance._TotalDamageIndex = 0;
        GameMain.instance._CanSaveUserData = true;
        GameMain.uiMain.GetBallPanel().NewUpdateBallItemInfo();
        GameMain.uiMain.GetBigBallPanel().NewUpdateBigBallItemInfo();
        GameMain.uiMain._CollectMask.gameObject.SetActive(false);
        m_ADSPlaying = false;

    }
    public void GetBeiJingTime(string time)
    {
        if(UserData.instance.firstGame)
        {
            // Split() with no arguments splits on whitespace, and token 0 becomes the stored day.
            // Because it is saved just before the comparison, the first game always reports
            // NewType.
            UserData.instance.m_FirstGameTime = time.Split()[0];
            UserData.instance.SaveAsync();
        }
        string day = time.Split()[0];
        DeBug.LogError("And:"+day+"____User:"+UserData.instance.m_FirstGameTime);
        // An exact string match sets analytics dimension 01 to "NewType"; any other day sets
        // "OldType".
        if (string.Equals(UserData.instance.m_FirstGameTime,day)==true)
        {
            GameAnalytics.SetCustomDimension01("NewType");
            DeBug.LogError("NewType");
        }
        else
        {
            GameAnalytics.SetCustomDimension01("OldType");
            DeBug.LogError("OldType");
        }

    }

    public void OfflineCollectDouble(int index)
    {
        GameController.instance.GADesignEvent("click_offline_collectDouble_12.27 : " + GameMain.instance.GetLevelInterval(UserData.instance.level));
        // Uses GetOfflineGold's default multiplier of 2; the index argument is not read.
        GetOfflineGold();
        GameMain.uiMain._CollectMask.gameObject.SetActive(false);
        m_ADSPlaying = false;
    }
    /// <summary>
    /// Has no zero check, so it still plays the effect when _TotalDamage is 0, adding nothing.
    /// Example: pending 10 with multiple 5 adds 50 at the pending index.
    /// </summary>
    public void GetOfflineGold(int multiple = 2)
    {
        GameMain.worldRoot.StartGoldEffectOBJ(
            80,
            GameMain.uiMain._CollectMask._GoldText.transform.position,
            GameMain.uiMain._AssetsImage.transform.position,
            true
        );
        GameMain.uiMain.LerpChangeGold(
            UserData.instance.gold,
            UserData.instance.goldIndex,
            UserData.instance._TotalDamage * multiple,
            UserData.instance._TotalDamageIndex,
            1.5f
        );
        UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, UserData.instance._TotalDamage* multiple, UserData.instance._TotalDamageIndex);
        UserData.instance.goldIndex = MathfExpand.ADDIndex;
        UserData.instance._TotalDamage = 0;
        UserData.instance._TotalDamageIndex = 0;
        GameMain.instance._CanSaveUserData = true;
        GameMain.uiMain.GetBallPanel().NewUpdateBallItemInfo();
        GameMain.uiMain.GetBigBallPanel().NewUpdateBigBallItemInfo();
    }
    public void OfflineCollectFive()
    {
        GetOfflineGold(5);
        GameMain.uiMain.m_FiveCollectMask.gameObject.SetActive(false);
        m_ADSPlaying = false;
    }

    //激励获得buff
    public void GetBuff(int adPlace, int reward)
    {
        // Reward 0 returns without clearing m_ADSPlaying.
        if (reward == 0)
        {
            return;
        }
        if (adPlace == 4)//自动攻击
        {
            // GainInfo is indexed by adPlace - 4, so place 4 reads entry 0 and place 5 entry 1,
            // while place 6 below reads entry 3.
            UserData.instance.AutoATKTime += GameResInfo.instance.GainInfo[adPlace - 4].value;
            GameMain.worldRoot.AutoTap(true);
            GameController.instance.GADesignEvent("click_buff_click : " + GameMain.instance.GetLevelInterval(UserData.instance.level));
        }
        else if (adPlace == 5)//加速
        {
            UserData.instance.SpeedDoubleTime += GameResInfo.instance.GainInfo[adPlace - 4].value;
            GameMain.worldRoot.AllBallSpeedDouble(true, 2);
            // The speed analytics event is skipped while adoptTipsIndex is 4.
            if (UserData.instance.adoptTipsIndex != 4)
            {
                GameController.instance.GADesignEvent("click_buff_speed : " + GameMain.instance.GetLevelInterval(UserData.instance.level));
            }
        }
        else if (adPlace == 6)
        {
            UserData.instance.PowerDoubleTime += GameResInfo.instance.GainInfo[3].value;
            UserData.instance.temporaryMultiple = 2;
            GameController.instance.GADesignEvent("click_buff_reward : " + GameMain.instance.GetLevelInterval(UserData.instance.level));
        }
        m_ADSPlaying = false;

    }

    //获得免费钻石
    public void GetFreeDiamonds(int reward)
    {
        // Reward 0 returns before any diamonds or count are changed.
        if (reward == 0)
        {
            return;
        }
        // Adds 4 gameGold, uses one free claim and sets freeRefreshTime to 43200. The button stays
        // usable only if claims remain and a video is ready.
        GameMain.uiMain._CollectMask.SaveGameGoldLerpData(UserData.instance.gameGold, UserData.instance.gameGold + 4, 4);
        GameMain.uiMain._CollectMask.OpenPanel(2);
        UserData.instance.currentfreeCount--;
        UserData.instance.freeRefreshTime = 43200f;
        UserData.instance.gameGold += 4;
        if (UserData.instance.currentfreeCount>0)
        {
            GameMain.uiMain.GetBoostersPanel().FreeDiamondOpen();
        }
        else
        {
            GameMain.uiMain.GetBoostersPanel().FreeDiamondClose();
        }
        GameMain.uiMain.GetBoostersPanel().m_FreeGameGoldItem.m_ItemButton.interactable = UserData.instance.currentfreeCount > 0 ? m_HasVideoADS : false;
        GameController.instance.GADesignEvent("click_free_diamond : " + GameMain.instance.GetLevelInterval(UserData.instance.level));
        m_ADSPlaying = false;
    }

    //宝箱奖励	
    public void CollectADSReward(int adType, int reward, bool noads = false)
    {
        // Returns when no current gold exists, leaving m_ADSPlaying unchanged.
        if (GameMain.instance._CurrentGold == 0)
        {
            return;
        }
        // Reward 0 saves the current gold once. Otherwise it is saved with adType as a multiplier,
        // so a video pays twice with 50 coins and a longer lerp.
        if (reward == 0)
        {
            GameMain.worldRoot.StartGoldEffectOBJ(15, GameMain.uiMain._CollectButton.transform.position, GameMain.uiMain._AssetsImage.transform.position);
            GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, GameMain.instance._CurrentGold, GameMain.instance._CurrentGoldIndex, 3);
            GameMain.instance.CurrengGoldSaveInUserData();
            GameMain.uiMain.UpdateTopPanelInfo();
        }
        else
        {
            GameMain.worldRoot.StartGoldEffectOBJ(
                adType == 1 ? 15 : 50,
                GameMain.uiMain._CollectButton.transform.position,
                GameMain.uiMain._AssetsImage.transform.position,
                adType == 1 ? false : true
            );
            GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, GameMain.instance._CurrentGold * adType, GameMain.instance._CurrentGoldIndex, adType == 1 ? 3 : 4);
            GameMain.instance.CurrengGoldSaveInUserData(adType);
            GameMain.uiMain.UpdateTopPanelInfo();
        }
        m_ADSPlaying = false;
    }
    /// <summary>
    /// 免费赠送金币
    /// </summary>
    /// <param name="adType"></param>
    /// <param name="noads"></param>
    public void RamdomReward(int adType, bool noads = false)
    {
        // Adds the reward panel's amount at its own index and then closes the panel. The noads
        // flag only changes the analytics label to "NoAD".
        GameMain.worldRoot.StartGoldEffectOBJ(15, GameMain.uiMain.m_RewardPanel.m_AddGoldText.transform.position, GameMain.uiMain._AssetsImage.transform.position);
        GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, GameMain.uiMain.m_RewardPanel.m_AddGold, GameMain.uiMain.m_RewardPanel.m_AddGoldIndex, 3);
        UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, GameMain.uiMain.m_RewardPanel.m_AddGold, GameMain.uiMain.m_RewardPanel.m_AddGoldIndex);
        UserData.instance.goldIndex = MathfExpand.ADDIndex;
        GameMain.uiMain.GetBallPanel().NewUpdateBallItemInfo();
        GameMain.uiMain.GetBigBallPanel().NewUpdateBigBallItemInfo();
        GameMain.uiMain.UpdateTopPanelInfo();
        GameMain.uiMain.m_RewardPanel.gameObject.SetActive(false);
        GameController.instance.GADesignEvent("Bonus_reward : ADSType-" + (!noads ? adType.ToString() : "NoAD"));
    }
    /// <summary>
    /// 奖励获得金币
    /// </summary>
    /// <param name="reward"></param>
    public void BonusReward(int reward)
    {
        // reward is the multiplier: 1 plays 20 coins at 1x, while 3 plays 80 coins and adds three
        // times m_AddGold. A reward of 0 still closes the panel but adds nothing.
        GameMain.worldRoot.StartGoldEffectOBJ(reward == 1 ? 20 : 80, GameMain.uiMain.m_RewardPanel.m_AddGoldText.transform.position, GameMain.uiMain._AssetsImage.transform.position, true);
        GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, GameMain.uiMain.m_RewardPanel.m_AddGold * reward, GameMain.uiMain.m_RewardPanel.m_AddGoldIndex, 3);
        UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, GameMain.uiMain.m_RewardPanel.m_AddGold * reward, GameMain.uiMain.m_RewardPanel.m_AddGoldIndex);
        UserData.instance.goldIndex = MathfExpand.ADDIndex;
        GameMain.uiMain.GetBallPanel().NewUpdateBallItemInfo();
        GameMain.uiMain.GetBigBallPanel().NewUpdateBigBallItemInfo();
        GameMain.uiMain.UpdateTopPanelInfo();
        GameMain.uiMain.m_RewardPanel.gameObject.SetActive(false);
    }
    public void GetIncome(int reward)
    {
        if (reward == 0)
        {
            return;
        }
        GameMain.worldRoot.StartGoldEffectOBJ(80, Vector2.zero, GameMain.uiMain._AssetsImage.transform.position);
        // The raw amount is the summed ball damage times 2 times 600. GetIndex must see this
        // unnormalized value, so it runs before AsFloat overwrites incomeDamage.
        float incomeDamage = GameMain.worldRoot.StatisticsBallDamage() * 2 * (60 * 10);
        int incomeDamageIndex = GameMain.worldRoot.totalDamageIndex;
        incomeDamageIndex = MathfExpand.GetIndex(incomeDamage, incomeDamageIndex);
        incomeDamage = MathfExpand.AsFloat(incomeDamage);
        GameMain.uiMain.LerpChangeGold(UserData.instance.gold, UserData.instance.goldIndex, incomeDamage, incomeDamageIndex, 3);
        UserData.instance.gold = MathfExpand.ADD(UserData.instance.gold, UserData.instance.goldIndex, incomeDamage, incomeDamageIndex);
        UserData.instance.goldIndex = MathfExpand.ADDIndex;
        GameMain.uiMain.GetBallPanel().NewUpdateBallItemInfo();
        GameMain.uiMain.GetBigBallPanel().NewUpdateBigBallItemInfo();
        GameMain.uiMain.UpdateTopPanelInfo();
        
    }

    public void NewShowVideoADS(UnityAction SuccessCallBack,UnityAction FailureCallBack ,UnityAction NoADSCallBack, int ButtonID = -1)
	{
		m_SuccessCallBack = SuccessCallBack;
		m_FailureCallBack = FailureCallBack;
        m_NoADSCallBack = NoADSCallBack;
        // Edit test succeeds at once only when a success callback exists; with a null one the real
        // path below still runs.
        if (GameController.instance.m_EditTest && m_SuccessCallBack != null)
        {
            m_SuccessCallBack.Invoke();
            m_SuccessCallBack = null;
            return;
        }
        //播放视频广告
        if (m_HasVideoADS)
        {
			// Place 102 has no case in receivedAdMsg's place switch, so the stored callbacks are
			// the only effect of this video.
			UserData.instance.version = DateTime.Now.ToString();
            ShowADS(2, 102);
        }
        else
        {
            // Both branches run the no-ad callback and clear m_ADSPlaying. The offline branch with
            // ButtonID 0 also logs an analytics event.
            if (ButtonID != -1 && GameController.instance.NotNetWork())
            {
                ////离线免费领取
                if (m_NoADSCallBack != null)
                {
                    m_NoADSCallBack.Invoke();
                    m_NoADSCallBack = null;
                }
                m_ADSPlaying = false;
                switch (ButtonID)
                {
                    case 0:
                        GameController.instance.GADesignEvent("click_main_collectGold_collect_offline : ADSType-NoAD");
                        break;
                    default:
                        break;
                }

            }
            else
            {
                if (m_NoADSCallBack != null)
                {
                    m_NoADSCallBack.Invoke();
                    m_NoADSCallBack = null;
                }
                m_ADSPlaying = false;
            }
        }

	}	
	public void NewShowInteritals(UnityAction SuccessCallBack=null, UnityAction FailureCallBack=null)
	{
		m_SuccessCallBack = SuccessCallBack;
		m_FailureCallBack = FailureCallBack;
        if (GameController.instance.m_EditTest && m_SuccessCallBack != null)
        {
            m_SuccessCallBack.Invoke();
            m_SuccessCallBack = null;
            return;
        }
        // With ads removed or a subscription, nothing is shown and only the failure callback runs.
        if (UserData.instance.removeADS || UserData.instance.m_IsSubscription)
        {
            if (FailureCallBack != null)
            {
                FailureCallBack.Invoke();
                m_FailureCallBack = null;
            }
        }
        //播放插射广告
        else if (m_HasScreenADS)
        {
			UserData.instance.version = DateTime.Now.ToString();
            // Place 101 is settled by a msgType 2 reply, which fires the success callback.
            ShowADS(1, 101);
        }
        else
        {
            if (m_FailureCallBack != null)
            {
                m_FailureCallBack.Invoke();
                m_FailureCallBack = null;
            }
            m_ADSPlaying = false;
        }
	}
	/// <summary>
	/// Returns 2 when a video is requested or edit test succeeds, 1 for an interstitial, -1 offline
	/// with a ButtonID, and 0 otherwise. Unlike NewShowInteritals, it does not check removeADS or a
	/// subscription.
	/// </summary>
	public int ShowVedioOrInteritals(UnityAction SuccessCallBack = null, UnityAction FailureCallBack = null, UnityAction NoADSCallBack = null, int ButtonID = -1)
	{
		m_SuccessCallBack = SuccessCallBack;
		m_FailureCallBack = FailureCallBack;
        m_NoADSCallBack = NoADSCallBack;
        if (GameController.instance.m_EditTest && m_SuccessCallBack != null)
        {
            m_SuccessCallBack.Invoke();
            m_SuccessCallBack = null;
            return 2;
        }
        //播放视频广告
        if (m_HasVideoADS)//视频优先
        {
            UserData.instance.version = DateTime.Now.ToString();
            ShowADS(2, 102);
            return 2;
        }
        else if (m_HasScreenADS)
        {
            UserData.instance.version = DateTime.Now.ToString();
            ShowADS(1, 101);
            return 1;
        }
        else
        {
            if (ButtonID != -1 && GameController.instance.NotNetWork())
            {
                ////离线免费领取
                if (m_NoADSCallBack != null)
                {
                    m_NoADSCallBack.Invoke();
                    m_NoADSCallBack = null;
                }
                m_ADSPlaying = false;
                switch (ButtonID)
                {
                    case 0:
                        GameController.instance.GADesignEvent("click_main_collectGold_collect_offline : ADSType-NoAD");
                        break;
                    default:
                        break;
                }
                return -1;

            }
            else
            {
                if (m_NoADSCallBack != null)
                {
                    m_NoADSCallBack.Invoke();
                    m_NoADSCallBack = null;
                }
                m_ADSPlaying = false;
            }
        }
        return 0;
	}
    public void CloseBanner()
    {
        // Sends "closeAds" for adType 0 and leaves m_HasBanner as it is.
        MessageToAndroid("closeAds", "{\"adType\":0}");
    }
}
