// The panels and pop-ups the game opens, tried through the player.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class PanelsTests
{
    /// <summary>
    /// Messages as from Android: video (adType 2) and interstitial (adType 1) readiness, a paid
    /// video result, and an interstitial that played through.
    /// </summary>
    const string VideoReady = "send UnityADSClass receivedAdMsg {\"msgType\":0,\"adType\":2,\"hasAd\":1}";
    const string ScreenAdReady = "send UnityADSClass receivedAdMsg {\"msgType\":0,\"adType\":1,\"hasAd\":1}";
    const string Rewarded = "send UnityADSClass receivedAdMsg {\"msgType\":1,\"adType\":2,\"reward\":1}";
    const string ScreenAdShown = "send UnityADSClass receivedAdMsg {\"msgType\":2,\"adType\":1,\"adPlayStatus\":0,\"adPlatform\":1}";
    const string Gold = "Canvas/UIMain/_CollectMask/m_GoldCollectPanel";
    const string Wheel = "Canvas/UIMain/m_TurntablePanel";
    const string Rating = "Canvas/UIMain/_EvaluatePanel";

    /// <summary>
    /// Local time moved by the given hours, in the en-US form the save's version field holds; a
    /// negative value gives a past time.
    /// </summary>
    static string Hours(double hours) => DateTime.Now.AddHours(hours).ToString(new CultureInfo("en-US"));

    // A save at this level whose blocks have one hit point each, away for the given hours.
    static string SaveAt(int level, double awayHours = 0, Action<JObject> change = null) => PlayerProcess.SaveWith(data =>
    {
        // Negated so that the save looks written that many hours ago.
        data["version"] = Hours(-awayHours);
        // Only saves with time away get a damage total; the others start with none.
        data["_TotalDamage"] = awayHours > 0 ? 50f : 0f;
        data["level"] = level;
        // An ordinary level with the boss three levels on, so the blocks in play are ordinary
        // ones.
        data["m_IsBossLevel"] = false;
        data["m_BossLevel"] = level + 3;
        data["currentSquareHP"] = 1f;
        // Sixteen entries of one hit point, so a single hit clears each block.
        data["currentSquareHPList"] = new JArray(Enumerable.Repeat(1f, 16));
        // The test's change runs last, so it can overwrite any value set above, as the reward
        // block test does with the boss level.
        change?.Invoke(data);
    });

    /// <summary>
    /// Reads the first quoted number in a screen line, for example 12.5 from a gold text line
    /// showing "12.5"; the invariant culture makes the dot the decimal separator.
    /// </summary>
    static float Number(string line) => float.Parse(Regex.Match(line, "\"([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);

    [Fact]
    public void OfflineDoubleLeadsToTheFivefoldPanel()
    {
        string save = SaveAt(1, 3);
        // The gold panel is screened before its double button is clicked, so the offer is on
        // record; a second ready message is needed for the fivefold panel's own video.
        string output = PlayerProcess.Run(save, VideoReady, "wait 3", "screen " + Gold, "click " + Gold + "/_DoubleGoldButton", Rewarded, VideoReady,
            "wait 3", "screen Canvas/UIMain/m_FiveCollectMask", "click Canvas/UIMain/m_FiveCollectMask/m_FiveCollectButton", Rewarded, "wait 4", "quit");

        // A missing gold line reads as zero; both sides of the check below are scaled by the same
        // factor, so the comparison is like with like.
        float earned = Number(PlayerProcess.Shown(output, Gold + "/_GoldText") ?? "\"0\"") * 1000000f;
        Assert.Contains("Canvas/UIMain/m_FiveCollectMask/m_FiveCollectButton/m_FiveCollectButton_Text \"Collect x5\"", output);
        // Gold must end within 1% of five times the offer: an offer of 2 needs between 9.9 and
        // 10.1.
        Assert.InRange((float)PlayerProcess.ReadSave(save)["gold"] * 1000000f, earned * 5 * 0.99f, earned * 5 * 1.01f);
    }

    [Fact]
    public void FreeDiamondsShowTheDiamondPanelAndItsCollect()
    {
        string save = PlayerProcess.NewSave();
        // Item #3 of the gain tab is the free-diamond item; its video result opens the diamonds
        // panel.
        string output = PlayerProcess.Run(save, VideoReady, "toggle Canvas/UIMain/_BottomToggle/Toggle0",
            "click Canvas/UIMain/_BottomContent/GainPanel/Scroll View/Viewport/Content/UIBottomPanelItem(Clone)#3/m_ItemButton", Rewarded,
            "screen Canvas/UIMain/m_DiamondsPanel", "click Canvas/UIMain/m_DiamondsPanel/m_D_CollectButton", "wait 3",
            "screen Canvas/UIMain/m_DiamondsPanel", "screen Canvas/UIMain/m_TopGameGold", "quit");

        Assert.Contains("Canvas/UIMain/m_DiamondsPanel/m_D_DiamondsText \"10\"", output);
        // After collect and a three-second wait the panel is gone and the ten diamonds show at the
        // top.
        Assert.Contains("nothing shown at Canvas/UIMain/m_DiamondsPanel", output);
        Assert.Contains("Canvas/UIMain/m_TopGameGold/m_TopGameGoldText \"10\"", output);
    }

    [Fact]
    public void TheWheelRaisesTheAttackBonusAndCountsDown()
    {
        string save = SaveAt(16);
        // The opener is screened before the sixteen-second wait so its absence is recorded; the
        // first buff click goes through an interstitial and the second through a video, each
        // answered by its own message.
        string output = PlayerProcess.Run(save, VideoReady, ScreenAdReady, "screen Canvas/UIMain/m_OpenTurntableButtonRigd", "wait 16",
            "click Canvas/UIMain/m_OpenTurntableButtonRigd/m_OpenTurntableButton", "click " + Wheel + "/m_GetBuffButton", ScreenAdShown, "wait 1",
            "click " + Wheel + "/m_GetBuffButton", Rewarded, "wait 1", "screen " + Wheel, "click " + Wheel + "/m_CloseButton",
            "screen Canvas/UIMain/m_OpenTurntableButtonRigd", "quit");

        Assert.Contains("nothing shown at Canvas/UIMain/m_OpenTurntableButtonRigd", output);
        Assert.Contains("Android <- showAds {\"adType\":1,\"adPlace\":101}", output);
        Assert.Contains("Android <- showAds {\"adType\":2,\"adPlace\":102}", output);
        Assert.Contains(Wheel + "/m_CurrentDashboardText \"ATK Bonus ×3\"", output);
        // The bonus counts down from about five minutes, so a second or so in it reads 00:04:5 and
        // a digit; the opener shows the same countdown once the wheel closes.
        Assert.Matches("m_CurrentDashboardTime \"00:04:5\\d\"", output);
        Assert.Matches("m_OpenTurntableButton_Text \"00:04:5\\d\"", output);
        Assert.Equal(3, (int)PlayerProcess.ReadSave(save)["TurntablePower"]);
    }

    [Fact]
    public void TheWheelsBonusEndsAtZero()
    {
        // The wheel's bonus has three seconds left at power 3 and reward index 2, and waiting five
        // seconds runs it out.
        string save = SaveAt(16, 0, data =>
        {
            data["TurntableDelay"] = 3f;
            data["TurntablePower"] = 3;
            data["m_DashboardRewardIndex"] = 2;
        });
        PlayerProcess.Run(save, "wait 5", "quit");

        JObject data = PlayerProcess.ReadSave(save);
        // Running out puts the power back to 1 and the index back to 0.
        Assert.Equal(1, (int)data["TurntablePower"]);
        Assert.Equal(0, (int)data["m_DashboardRewardIndex"]);
    }

    [Fact]
    public void TheSubscriptionPanelOffersTheStoreAndItsLinks()
    {
        const string Panel = "Canvas/UIMain/m_SubscriptionPanel";
        string save = PlayerProcess.NewSave();
        // Each panel button is clicked in turn; the store declines the subscription, and the
        // privacy and terms buttons open their documents.
        string output = PlayerProcess.Run(save, "click Canvas/UIMain/m_SubscriptionOpenButton", "screen " + Panel, "click " + Panel + "/m_SubscriptionButton",
            "click " + Panel + "/m_PrivacyButton", "click " + Panel + "/m_TermsButton", "click " + Panel + "/m_CloseButton", "screen " + Panel, "quit");

        Assert.Contains(Panel + "/m_SubscriptionButton [button]", output);
        Assert.Contains("Store <- purchase subscription", output);
        Assert.Contains("subscription_fail", output);
        Assert.Contains("Application.OpenURL https://docs.google.com/document/d/PRIVACY_POLICY_DOCUMENT_ID", output);
        Assert.Contains("Application.OpenURL https://docs.google.com/document/d/TERMS_OF_SERVICE_DOCUMENT_ID", output);
        Assert.Contains("nothing shown at " + Panel, output);
        // The declined purchase leaves the subscription flag false.
        Assert.False((bool)PlayerProcess.ReadSave(save)["m_IsSubscription"]);
    }

    [Fact]
    public void TheSubscriptionPanelOpensByItselfAtLevel46()
    {
        using (var player = new PlayerSession(SaveAt(45)))
        {
            // The panel is expected once level 45 is cleared, with no click to open it.
            player.ClearLevel(45);
            Assert.Contains("Canvas/UIMain/m_SubscriptionPanel/m_SubscriptionButton [button]", player.Do("screen Canvas/UIMain/m_SubscriptionPanel"));
        }
    }

    /// <summary>
    /// Opens a session whose rating panel should be up: the 181-second wait passes the three-minute
    /// hold from the start, then level 11 is cleared; the caller owns the session and must dispose
    /// of it.
    /// </summary>
    static PlayerSession RatingOpen()
    {
        var player = new PlayerSession(SaveAt(11));
        player.Do("wait 181");
        player.ClearLevel(11);
        return player;
    }

    [Fact]
    public void FewerThanFiveStarsLeadToTheSuggestionPanel()
    {
        using (PlayerSession player = RatingOpen())
        {
            // Every star button is offered; m_StarsArray4 gives five stars and m_StarsArray2
            // fewer.
            Assert.Contains(Rating + "/m_StarsArray4/m_StarsButton [button]", player.Do("screen " + Rating));
            player.Do("click " + Rating + "/m_StarsArray2/m_StarsButton");
            // With fewer than five stars, continue reads Suggest and leads to the suggestion
            // panel, whose send button closes the rating panel.
            Assert.Contains(Rating + "/m_ContinueBut/m_ContinueBut_Text \"Suggest\"", player.Do("screen " + Rating));
            player.Do("click " + Rating + "/m_ContinueBut");
            Assert.Contains("m_SuggestPanel/m_SendButton [button]", player.Do("screen " + Rating + "/m_SuggestPanel"));
            player.Do("click " + Rating + "/m_SuggestPanel/m_SendButton");
            Assert.Contains("nothing shown at " + Rating, player.Do("screen " + Rating));
        }
    }

    [Fact]
    public void FiveStarsOpenTheStorePage()
    {
        using (PlayerSession player = RatingOpen())
        {
            player.Do("click " + Rating + "/m_StarsArray4/m_StarsButton");
            // With five stars, continue opens the game's store page and the panel closes.
            Assert.Contains("Application.OpenURL https://play.google.com/store/apps/details", player.Do("click " + Rating + "/m_ContinueBut"));
            Assert.Contains("nothing shown at " + Rating, player.Do("screen " + Rating));
        }
    }

    [Fact]
    public void TheRewardBlockAppearsWhereABlockDiesAndGivesDiamonds()
    {
        // Level 21 with the boss moved to level 60 keeps every round on ordinary levels.
        using (var player = new PlayerSession(SaveAt(21, 0, data => data["m_BossLevel"] = 60)))
        {
            player.Do(VideoReady);
            player.Do("wait 2");
            // The block shows where a block dies, unless the level ends with that death and hides it.
            // An appearance holds the next one back for two minutes.
            string award = "";
            // Up to thirty rounds, stopping once the award tip shows its diamonds.
            for (int round = 0; round < 30 && !award.Contains("awardTipAllText1"); round++)
            {
                // Appearances counted before tapping let the tap loop stop as soon as a new one is
                // logged.
                int shown = Regex.Matches(player.Output, "event_diamond_appear").Count;
                player.Do("wait 0.5");
                player.TapEveryBlock(0.2f, () => Regex.Matches(player.Output, "event_diamond_appear").Count > shown);
                // The block's screen line ends in @x,y, the spot to touch; no match means no
                // reward block is on screen.
                Match block = Regex.Match(player.Do("screen WorldRoot/RandomRewardBlock"), @"@(\d+),(\d+)");
                if (block.Success)
                {
                    player.Do("touch " + block.Groups[1].Value + " " + block.Groups[2].Value);
                    award = player.Do("screen Canvas/UIAwardTip");
                }
                else if (Regex.Matches(player.Output, "event_diamond_appear").Count > shown)
                {
                    // A new appearance with no block on screen means the level ended and hid it;
                    // 121 seconds passes the two-minute hold before the next one.
                    player.Do("wait 121");
                }
            }
            Assert.Contains("Canvas/UIAwardTip/awardTipAllText1 \"4\"", award);
            // Collecting adds the four diamonds to the top count after a three-second wait.
            player.Do("click Canvas/UIAwardTip/collectButton");
            player.Do("wait 3");
            Assert.Contains("m_TopGameGoldText \"4\"", player.Do("screen Canvas/UIMain/m_TopGameGold"));
        }
    }

    [Fact]
    public void TheFloatRewardOpensTheBonusPanelWhoseAdMultipliesTheEarnings()
    {
        // Ten gold pays for ball item #1; the 61-second wait brings up the floating reward, whose
        // panel offers gold that its video multiplies.
        string save = SaveAt(16, 0, data => data["gold"] = 10f);
        string output = PlayerProcess.Run(save, "click Canvas/UIMain/_BottomContent/BallPanel/Scroll View/Viewport/Content/UIBottomPanelItem(Clone)#1/m_ItemButton",
            VideoReady, "wait 61", "screen Canvas/UIMain/m_FloatReward", "click Canvas/UIMain/m_FloatReward/m_RewardButton",
            "screen Canvas/UIMain/m_RewardPanel", "click Canvas/UIMain/m_RewardPanel/m_PlayADSButton", Rewarded, "wait 3",
            "screen Canvas/UIMain/m_RewardPanel", "quit");

        Assert.Contains("Canvas/UIMain/m_FloatReward/m_RewardButton [button]", output);
        // The panel's offer is read from its last screen line.
        float offered = Number(PlayerProcess.Shown(output, "Canvas/UIMain/m_RewardPanel/m_AddGoldText"));
        Assert.True(offered > 0f);
        Assert.Contains("nothing shown at Canvas/UIMain/m_RewardPanel", output);
        // After the paid video, the gold is at least twice the offer.
        Assert.True((float)PlayerProcess.ReadSave(save)["gold"] >= offered * 2);
    }

    [Fact]
    public void TheSpeedBonusGivesABoostWhoseTimeShows()
    {
        // At level 19 the random bonus shows after an 81-second wait; its award is fourfold speed,
        // and two seconds after collect its timer shows under a minute.
        string output = PlayerProcess.Run(SaveAt(19), VideoReady, "wait 81", "click Canvas/UIMain/m_RandomBonus/m_Bonus/m_Button",
            "screen Canvas/UIAwardTip", "click Canvas/UIAwardTip/collectButton", "wait 2", "screen Canvas/UIMain/m_RandomBonus", "quit");

        Assert.Contains("Canvas/UIAwardTip/awardTipAllText1 \"Speed x4\"", output);
        Assert.Matches("m_Time/m_TimeText \"00:5\\d\"", output);
    }

    [Fact]
    public void TheNoAdsBallOpensTheNoAdsOffer()
    {
        const string Panel = "Canvas/UIMain/m_NoADSPanel";
        // These values set up the no-ads ball, which the screen shows at 540,960, the spot touched
        // next.
        string save = SaveAt(1, 0, data =>
        {
            data["unlockBigBall"][0] = false;
            data["m_PlayADSCount"] = 5;
            // The ad count holds only while the save's day is Beijing's day.
            data["version"] = DateTime.UtcNow.AddHours(8).ToString(new CultureInfo("en-US"));
        });
        string output = PlayerProcess.Run(save, "wait 2", "screen WorldRoot/NoADSBall", "touch 540 960", "screen " + Panel,
            "click " + Panel + "/m_BuyButton", "click " + Panel + "/m_CloseButton", "screen " + Panel, "quit");

        Assert.Contains("WorldRoot/NoADSBall/NoADSBlock <NoADSBall> @540,960", output);
        Assert.Contains(Panel + "/m_BuyButton [button]", output);
        Assert.Contains("Store <- purchase noads", output);
        // The store declines the purchase, which logs noADS_fail, and the close button hides the
        // panel.
        Assert.Contains("noADS_fail", output);
        Assert.Contains("nothing shown at " + Panel, output);
    }

    [Fact]
    public void TheTutorialLeadsANewPlayerToItsEnd()
    {
        string save = PlayerProcess.NewSave();
        using (var player = new PlayerSession(save))
        {
            // The tutorial's first touch; the two-second wait lets the tip pointer show.
            player.Do("touch 540 1080 3");
            player.Do("wait 2");
            Assert.Contains("m_TipsObject <TipsPointer>", player.Do("screen Canvas/UIMain/m_Tips"));
            // The guide's collect and level-up buttons are clicked in order, after which a ball is
            // on the field.
            player.Do("click Canvas/UIGuide(Clone)/m_CollectButton");
            player.Do("wait 1");
            player.Do("click Canvas/UIGuide(Clone)/m_LevelUpButton");
            player.Do("wait 1");
            Assert.Contains("WorldRoot/BallList/BallBody(Clone)", player.Do("screen WorldRoot/BallList"));
            // Tapping every block finishes the tutorial, which reports its success to Android.
            player.TapEveryBlock(5f);
            player.Do("wait 2");
            Assert.Contains("Android <- logEvent {\"type\":\"trutorial\",\"success\": 1}", player.Output);
            Assert.DoesNotContain("m_TapUpText", player.Do("screen Canvas"));
        }
        // The save is read after the session is disposed, outside the using block.
        Assert.False((bool)PlayerProcess.ReadSave(save)["adoptTips"]);
    }

    // The prompt waits three minutes from the start, and its second step needs a prestige.
    [Fact]
    public void TheRatingPromptKeepsToItsConditions()
    {
        // With no wait, clearing level 11 inside the three-minute hold shows no prompt.
        using (var early = new PlayerSession(SaveAt(11)))
        {
            early.ClearLevel(11);
            Assert.Contains("nothing shown at " + Rating, early.Do("screen " + Rating));
        }
        // EvaluateBoolIndex 1 puts the prompt at its second step, which this save's lack of a
        // prestige keeps hidden even past the hold.
        using (var noPrestige = new PlayerSession(SaveAt(11, 0, data => data["EvaluateBoolIndex"] = 1)))
        {
            noPrestige.Do("wait 181");
            noPrestige.ClearLevel(11);
            Assert.Contains("nothing shown at " + Rating, noPrestige.Do("screen " + Rating));
        }
    }

    [Fact]
    public void TheWheelStopsRaisingTheBonusAtFive()
    {
        // The bonus is already at five with ten minutes left, and two paid videos try to raise it.
        string save = SaveAt(16, 0, data =>
        {
            data["m_DashboardRewardIndex"] = 4;
            data["TurntablePower"] = 5;
            data["TurntableDelay"] = 600f;
        });
        string output = PlayerProcess.Run(save, VideoReady, "wait 16", "click Canvas/UIMain/m_OpenTurntableButtonRigd/m_OpenTurntableButton",
            "click " + Wheel + "/m_GetBuffButton", Rewarded, VideoReady, "wait 1", "click " + Wheel + "/m_GetBuffButton", Rewarded, "wait 1",
            "screen " + Wheel, "quit");

        Assert.Contains(Wheel + "/m_CurrentDashboardText \"ATK Bonus ×5\"", output);
        JObject data = PlayerProcess.ReadSave(save);
        // Index and power stay at five, yet the bonus time still grows past 600 seconds.
        Assert.Equal(5, (int)data["m_DashboardRewardIndex"]);
        Assert.Equal(5, (int)data["TurntablePower"]);
        Assert.True((float)data["TurntableDelay"] > 600f);
    }

    // The award tip's double goes through a video ad; its close gives nothing.
    [Fact]
    public void TheAwardTipDoublesThroughAnAdOrClosesEmpty()
    {
        string doubled = SaveAt(19);
        // One save doubles the speed bonus through a video, and the other closes the tip.
        string output = PlayerProcess.Run(doubled, VideoReady, "wait 81", "click Canvas/UIMain/m_RandomBonus/m_Bonus/m_Button",
            "click Canvas/UIAwardTip/doubleButton", Rewarded, "quit");
        string closed = SaveAt(19);
        PlayerProcess.Run(closed, VideoReady, "wait 81", "click Canvas/UIMain/m_RandomBonus/m_Bonus/m_Button", "click Canvas/UIAwardTip/CloseButton", "quit");

        // The doubled save logs the video-backed event and keeps over 500 seconds of doubled
        // speed; the closed one has none.
        Assert.Contains("event_speed_double : ADSType-2", output);
        Assert.True((float)PlayerProcess.ReadSave(doubled)["SpeedDoubleTime"] > 500f);
        Assert.Equal(0f, (float)PlayerProcess.ReadSave(closed)["SpeedDoubleTime"]);
    }
}
