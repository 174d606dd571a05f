/*
 * Subscription offer panel. InitPanel must be called once to cache user data, wire the buttons and
 * apply localized text and fonts; Unity does not call it. Each OnEnable estimates one day of
 * current ball damage as the bonus shown and keeps it in totaldamage and totalindex.
 * BuySubscription starts the in-app purchase. On success it turns the subscription on, refreshes
 * the ball panels and credits that stored bonus to the player's gold before saving. Closing the
 * panel, or a failed purchase, stores a banner retry action on GameMain.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Numerics;
using System.Security.Cryptography;
using System;
using UnityEngine.Purchasing;
using GameBasic;

public class UISubscriptionPanel : MonoBehaviour
{
    public Text m_GoldText;
    public Text m_GoldTipsText;
    public Button m_CloseButton;
    public Button m_SubscriptionButton;
    /// <summary> 
    /// Bottom
    /// </summary>
    [Space(20)]
    [Header("Bottom")]
    public Button m_PrivacyButton;
    public Button m_TermsButton;
    /// <summary> 
    /// Text
    /// </summary>
    [Space(20)]
    [Header("Text")]
    public Text m_TOPVipText;
    public Text m_YouGetText;
    public Text m_NoADSText;
    public Text m_AtkX2Text;
    public Text m_RocketUpText;
    public Text m_OffineRevenueText;
    public Text m_FreeStartButText;
    public Text m_FreeStartTipsText;
    public Text m_TipsText;
    public Text m_PrivacyText;
    public Text m_TermsSreviceText;

    UserData userdata;
    /// <summary>
    /// Bonus pair computed in OnEnable and credited by the purchase callback, so the gold granted
    /// is the amount shown when the panel was last opened.
    /// </summary>
    float totaldamage;
    int totalindex;

    public void InitPanel()
    {
        userdata = UserData.instance;
        m_SubscriptionButton.onClick.AddListener(BuySubscription);
        m_CloseButton.onClick.AddListener(delegate ()
        {
            gameObject.SetActive(false);
            GameController.instance.GADesignEvent("click_subscription_close : " + GameMain.instance.GetLevelInterval(userdata.level), -1);
            // Unless the user is both ad-free and subscribed, a TimedAction is stored on GameMain.
            // It keeps trying to show the bottom banner and clears itself once a banner is
            // available, so it stops after the first show.
            if (!userdata.removeADS || !userdata.m_IsSubscription)
            {
                GameMain.instance.m_BannerAction = new TimedAction(delegate ()
                {
                    if (UnityADSClass.m_Instance.m_HasBanner)
                    {
                        UnityADSClass.m_Instance.ShowADS(0, Banner_Positon.BOTTOM_CENTER);
                        GameMain.instance.m_BannerAction = null;
                    }
                }, 5, 5);
            }
        });
        m_PrivacyButton.onClick.AddListener(delegate() {
            Application.OpenURL("https://docs.google.com/document/d/PRIVACY_POLICY_DOCUMENT_ID/edit?usp=sharing");
        });
        m_TermsButton.onClick.AddListener(delegate () {
            Application.OpenURL("https://docs.google.com/document/d/TERMS_OF_SERVICE_DOCUMENT_ID/edit?usp=sharing");
        });
        UpdateGameLanguag();
    }

    private void OnEnable()
    {
        // Per-second damage × 3600 × 24 gives a one-day figure. For example, 5 per second becomes
        // 432000 before AsForFloat normalizes it together with the index.
        totaldamage = GameMain.worldRoot.StatisticsBallDamage() * 3600f * 24f;
        totalindex = GameMain.worldRoot.totalDamageIndex;
        totaldamage = MathfExpand.AsForFloat(totaldamage, totalindex);
        totalindex = MathfExpand.MathfForIndex;

        // When Compare(1, 3, amount) holds, the estimate is replaced by the fixed pair (1, 3).
        if (MathfExpand.Compare(1f, 3, totaldamage, totalindex))
        {
            totaldamage = 1f;
            totalindex = 3;
        }
        // The headline multiplies the value by 1e9 and lowers the index by 3. The tips line shows
        // the unscaled pair in parentheses.
        m_GoldText.text =GameMain.instance.GetCompanyStr(totaldamage * 1000000000f,totalindex - 3);
        m_GoldTipsText.text = "(" + GameMain.instance.GetCompanyStr(totaldamage, totalindex) + ")";
    }

    public void UpdateGameLanguag()
    {
        m_TOPVipText.text = GameMain.instance.GetGameLanguageText("SubscriptionVIPText");
        m_YouGetText.text = GameMain.instance.GetGameLanguageText("SubscriptionYouGet");

        m_NoADSText.text = GameMain.instance.GetGameLanguageText("RemoveADS");
        m_AtkX2Text.text = GameMain.instance.GetGameLanguageText("Power");
        m_RocketUpText.text = GameMain.instance.GetGameLanguageText("SubscriptionRocketUp");
        m_OffineRevenueText.text = GameMain.instance.GetGameLanguageText("SubscriptionOffineRevenue");
        m_FreeStartButText.text = GameMain.instance.GetGameLanguageText("SubscriptionFreeStart");
        m_FreeStartTipsText.text = GameMain.instance.GetGameLanguageText("SubscriptionFreeStartTips");

        m_TipsText.text = GameMain.instance.GetGameLanguageText("SubscriptionTipsText");
        m_PrivacyText.text = GameMain.instance.GetGameLanguageText("SubscriptionPrivacy");
        m_TermsSreviceText.text = GameMain.instance.GetGameLanguageText("SubscriptionTermsService");

        m_TOPVipText.font= GameMain.uiMain.ChangeFont();

        m_YouGetText.font= GameMain.uiMain.ChangeFont();

        m_NoADSText.font= GameMain.uiMain.ChangeFont();
        m_AtkX2Text.font= GameMain.uiMain.ChangeFont();
        m_RocketUpText.font= GameMain.uiMain.ChangeFont();
        m_OffineRevenueText.font = GameMain.uiMain.ChangeFont();
        m_FreeStartButText.font = GameMain.uiMain.ChangeFont();
        m_FreeStartTipsText.font = GameMain.uiMain.ChangeFont();

        m_TipsText.font= GameMain.uiMain.ChangeFont();
        m_PrivacyText.font = GameMain.uiMain.ChangeFont();
        m_TermsSreviceText.font= GameMain.uiMain.ChangeFont();
    }

    void BuySubscription()
    {
        // A user who is already subscribed gets no second purchase attempt and no event.
        if (userdata.m_IsSubscription)
        {
            return;
        }
        GameController.instance.GADesignEvent("click_subscription_button : " + GameMain.instance.GetLevelInterval(userdata.level), userdata.gameTime);
        // The type is stored on user data and then passed to the purchaser; it is not reset if the
        // purchase fails.
        userdata.m_SubscriptionType = 8;
        userdata.version =System.DateTime.Now.ToString();
        GameController.instance.m_Purchaser.DoIapPurchase(userdata.m_SubscriptionType, delegate (int pals)
        {
            // Only a result of 1 counts as success; any other value takes the failure path.
            if (pals == 1)
            {
                userdata.OpenSubscription();
                GameController.instance.GADesignEvent("subscription_success : " + GameMain.instance.GetLevelInterval(userdata.level), -1);
                // The panel refresh and gold credit run only when both GameMain singletons exist.
                // Without them the subscription is still opened and saved, but no bonus gold is
                // added.
                if (GameMain.instance != null && GameMain.uiMain != null)
                {
                    GameMain.uiMain.GetBallPanel().NewUpdateBallItemInfo();
                    GameMain.uiMain.GetBigBallPanel().NewUpdateBigBallItemInfo();

                    GameMain.worldRoot.StartGoldEffectOBJ(50, GameMain.uiMain._CollectButton.transform.position, GameMain.uiMain._AssetsImage.transform.position, true);
                    // The lerp starts from the old gold before the sum is written. ADD then
                    // returns the new value and ADDIndex its index, and both go into user data
                    // before the top panel is refreshed.
                    GameMain.uiMain.LerpChangeGold(userdata.gold, userdata.goldIndex, totaldamage, totalindex, 4f);
                    userdata.gold = MathfExpand.ADD(userdata.gold, userdata.goldIndex, totaldamage, totalindex);
                    userdata.goldIndex = MathfExpand.ADDIndex;
                    GameMain.instance.CurrengGoldSaveInUserData();
                    GameMain.uiMain.UpdateTopPanelInfo();
                }


                // The timestamp and save happen only on the success path, after any gold credit.
                userdata.m_SubscriptionVersion = System.DateTime.Now.ToString();
                userdata.SaveAsync();
                gameObject.SetActive(false);
            }
            else
            {
                GameController.instance.GADesignEvent("subscription_fail : " + GameMain.instance.GetLevelInterval(userdata.level), -1);
                // Same banner retry as closing the panel.
                if (!userdata.removeADS || !userdata.m_IsSubscription)
                {
                    GameMain.instance.m_BannerAction = new TimedAction(delegate ()
                    {
                        if (UnityADSClass.m_Instance.m_HasBanner)
                        {
                            UnityADSClass.m_Instance.ShowADS(0, Banner_Positon.BOTTOM_CENTER);
                            GameMain.instance.m_BannerAction = null;
                        }
                    }, 5, 5);
                }
            }
        });

    }
}
