// The items of the five bottom tabs, tried through the player.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class TabsTests
{
    const string Items = "/Scroll View/Viewport/Content/UIBottomPanelItem(Clone)";
    const string Balls = "Canvas/UIMain/_BottomContent/BallPanel" + Items;
    const string Prestige = "Canvas/UIMain/_BottomContent/PrestigePanel" + Items;
    const string Gain = "Canvas/UIMain/_BottomContent/GainPanel" + Items;
    const string Settings = "Canvas/UIMain/_BottomContent/SettingPanel" + Items;
    const string Tank = "Canvas/UIMain/m_UISupplyTank";
    const string VideoReady = "send UnityADSClass receivedAdMsg {\"msgType\":0,\"adType\":2,\"hasAd\":1}";
    const string Rewarded = "send UnityADSClass receivedAdMsg {\"msgType\":1,\"adType\":2,\"reward\":1}";

    /// <summary>
    /// Stamped as the save's version in en-US format, so a save made here reads as written just
    /// now.
    /// </summary>
    static string Now => DateTime.Now.ToString(new CultureInfo("en-US"));

    static string SaveWith(Action<JObject> change) => PlayerProcess.SaveWith(data =>
    {
        data["version"] = Now;
        change(data);
    });

    static string Shown(string output, string path) => PlayerProcess.Shown(output, path);

    /// <summary>
    /// Takes the first run of digits and dots after a quote and skips anything before it, so
    /// "Level12" gives 12.
    /// </summary>
    static float Number(string line) => float.Parse(Regex.Match(line, "\"[^0-9]*([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);

    [Fact]
    public void BallsUnlockLevelUpAndKeepLevellingWhileHeld()
    {
        string save = SaveWith(data => data["gold"] = 900f);
        // Unlocks the first ball and levels it once. It then holds the level-up button for three
        // seconds through pointer-down and pointer-up messages.
        string output = PlayerProcess.Run(save, "click " + Balls + "#1/m_ItemButton", "screen " + Balls + "#1", "screen WorldRoot/BallList",
            "click " + Balls + "#1/m_ItemButton", "screen " + Balls + "#1", "send " + Balls + "#1 EventTirggerPointDown", "wait 3",
            "send " + Balls + "#1 EventTirggerPointUp", "quit");

        Assert.Contains("WorldRoot/BallList/BallBody(Clone) <RocketBall_1>", output);
        Assert.Contains(Balls + "#1/_ItemLevelText \"Level2\"", output);
        Assert.Contains(Balls + "#1/_ItemDamageText \"2\"", output);
        // Once the ball is at level 2, its next level-up costs 12.
        Assert.Contains(Balls + "#1/m_ItemButton/m_ItemBut_Text \"12\"", output);
        JObject data = PlayerProcess.ReadSave(save);
        // Unlocking cost 10, the first level-up was free, holding spent the rest.
        Assert.True((int)data["currentBallLevel"][1] > 10);
        Assert.True((float)data["gold"] < 100f);
    }

    [Fact]
    public void TheFreeLevelUpButtonAddsFiveLevelsThroughAnAd()
    {
        string save = SaveWith(data =>
        {
            data["gold"] = 300f;
            data["level"] = 12;
        });
        // VideoReady makes a video available. Holding the button for four seconds raises the level
        // before the free button is clicked and its reward arrives.
        string output = PlayerProcess.Run(save, "click " + Balls + "#1/m_ItemButton", VideoReady, "wait 61", "send " + Balls + "#1 EventTirggerPointDown",
            "wait 4", "send " + Balls + "#1 EventTirggerPointUp", "screen " + Balls + "#1", "click " + Balls + "#1/_FreeButton", Rewarded,
            "screen " + Balls + "#1/_ItemLevelText", "quit");

        Assert.Contains(Balls + "#1/_FreeButton/_FreeButton_Text \"  Lv +5\"", output);
        // The level before the free click is read from the output cut at that click, and the level
        // after it from the whole output.
        int before = (int)Number(Shown(output.Split("> click " + Balls + "#1/_FreeButton")[0], Balls + "#1/_ItemLevelText"));
        Assert.Equal(before + 5, (int)Number(Shown(output, Balls + "#1/_ItemLevelText")));
    }

    // After a prestige, with half the next ball's price in hand, an ad unlocks it for free.
    [Fact]
    public void TheFreeUnlockButtonUnlocksTheNextBallThroughAnAd()
    {
        // unlockBigBall[0] set to false marks the first big ball as bought, the prestige that the
        // free unlock needs.
        string save = SaveWith(data =>
        {
            data["gold"] = 210f;
            data["unlockBigBall"][0] = false;
        });
        // Unlocking the first ball leaves 200 gold. The free unlock on item #2 then shows an ad,
        // and the reward puts the second ball in play.
        string output = PlayerProcess.Run(save, VideoReady, "click " + Balls + "#1/m_ItemButton", "wait 2", "click " + Balls + "#2/m_FreeUnlockButton",
            Rewarded, "wait 1", "screen WorldRoot/BallList", "quit");

        Assert.Contains("Android <- showAds", output);
        Assert.Contains("WorldRoot/BallList/BallBody(Clone)#1 <RocketBall_2>", output);
        // The second ball is stored as false, the unlocked state.
        Assert.False((bool)PlayerProcess.ReadSave(save)["unlockBall"][2]);
    }

    [Fact]
    public void TheSupplyTankOpensAtLevel20OrdersThroughAdsAndPaysWhenArrived()
    {
        // At level 19 the first ball-panel item, the supply tank, shows Lv 20 as its requirement
        // instead of a price.
        string locked = PlayerProcess.Run(SaveWith(data => data["level"] = 19), "screen " + Balls, "quit");
        Assert.Contains(Balls + "/m_ItemButton/m_ItemBut_Text \"Lv 20\"", locked);

        string save = SaveWith(data =>
        {
            data["level"] = 20;
            data["gold"] = 10f;
        });
        // At level 20 the item opens the tank. Ordering with a video ready shows an ad, and the
        // reward starts a four-hour delivery and sets the reward index to 1.
        string output = PlayerProcess.Run(save, "click " + Balls + "#1/m_ItemButton", VideoReady, "click " + Balls + "/m_ItemButton", "click " + Tank + "/m_OrderButton", Rewarded,
            "wait 1", "screen " + Tank, "click " + Tank + "/m_CloseButton", "quit");
        Assert.Contains(Tank + "/m_ArriveText \"Arrive in 04:00:00\"", output);
        Assert.DoesNotContain(Tank + "/m_CollectButton", output);
        JObject data = PlayerProcess.ReadSave(save);
        Assert.Equal(1, (int)data["m_SupplyTankRewardIndex"]);

        // The save is rewritten with 3 seconds left and a fresh version, so the delivery arrives
        // during the five-second wait.
        data["m_SupplyTankRewardTime"] = 3f;
        data["version"] = Now;
        System.IO.File.WriteAllText(PlayerProcess.SavePath(save), data.ToString());
        output = PlayerProcess.Run(save, "wait 5", "screen " + Tank, "click " + Tank + "/m_CollectButton", "wait 1", "quit");

        Assert.Contains(Tank + "/m_ArriveText \"Arrived\"", output);
        Assert.Contains(Tank + "/m_CollectButton/m_CollectButText \"Collect\"", output);
        // Collecting resets the reward index to 0 and pays gold.
        Assert.Equal(0, (int)PlayerProcess.ReadSave(save)["m_SupplyTankRewardIndex"]);
        Assert.True((float)PlayerProcess.ReadSave(save)["gold"] > 0f);
    }

    // The scene's pointer triggers open and close each reward's tip.
    [Fact]
    public void TheSupplyTanksRewardTipsOpenAndClose()
    {
        // OpenTips and CloseTips are sent straight to the reward item, in the way the scene's
        // pointer triggers would send them.
        string output = PlayerProcess.Run(SaveWith(data => data["level"] = 20), "click " + Balls + "/m_ItemButton",
            "send " + Tank + "/SupplyItem2 OpenTips", "screen " + Tank + "/SupplyItem2", "send " + Tank + "/SupplyItem2 CloseTips",
            "screen " + Tank + "/SupplyItem2", "quit");

        Assert.Contains(Tank + "/SupplyItem2/m_TextObject/m_TipsText \"10 diamonds\"", output);
        Assert.Contains("nothing shown at " + Tank + "/SupplyItem2", output);
    }

    [Fact]
    public void ABigBallStartsANewRunThroughTheWarningPanel()
    {
        string save = SaveWith(data =>
        {
            data["level"] = 31;
            data["gold"] = 900f;
        });
        // Level 31 lets the prestige item be bought. Cancel closes the warning panel; the second
        // try's Continue buys the big ball and starts the run again.
        string output = PlayerProcess.Run(save, "click " + Balls + "#1/m_ItemButton", "toggle Canvas/UIMain/_BottomToggle/Toggle2",
            "click " + Prestige + "/m_ItemButton", "screen Canvas/UIMain/_PerstigeTipsPanel", "click Canvas/UIMain/_PerstigeTipsPanel/m_CancelButton",
            "screen Canvas/UIMain/_PerstigeTipsPanel", "click " + Prestige + "/m_ItemButton", "click Canvas/UIMain/_PerstigeTipsPanel/m_ContinueButton",
            "wait 1", "screen WorldRoot", "screen Canvas/UIMain/_AssetsText", "screen " + Prestige + "/m_ItemButton", "quit");

        Assert.Contains("Canvas/UIMain/_PerstigeTipsPanel/m_ContinueButton/m_ContinueButText \"Buy\"", output);
        Assert.Contains("nothing shown at Canvas/UIMain/_PerstigeTipsPanel", output);
        Assert.Contains("WorldRoot/_BigBallList/BigBallBody(Clone) <BigRocket_0>", output);
        // Only the output after Continue is searched, so no ball bought before the prestige may
        // remain in play.
        Assert.DoesNotContain("WorldRoot/BallList/BallBody(Clone)", output.Split("> click Canvas/UIMain/_PerstigeTipsPanel/m_ContinueButton")[1]);
        // The new run starts the gold at 0, whatever was left of the 900.
        Assert.Contains("Canvas/UIMain/_AssetsText \"0\"", output);
        // The bought big ball's next level costs 1.15 times its price of 500.
        Assert.Contains(Prestige + "/m_ItemButton/m_ItemBut_Text \"575\"", output);
        // A false flag is an unlocked ball, as in the data's islock column.
        Assert.False((bool)PlayerProcess.ReadSave(save)["unlockBigBall"][0]);
    }

    [Fact]
    public void GainBoostersRunThroughVideoAds()
    {
        string save = SaveWith(data => data["gameGold"] = 0f);
        // Each gain item is clicked after a video becomes ready, and each click is followed by the
        // reward message.
        string output = PlayerProcess.Run(save, VideoReady, "toggle Canvas/UIMain/_BottomToggle/Toggle0", "click " + Gain + "#1/m_ItemButton", Rewarded,
            VideoReady, "click " + Gain + "#2/m_ItemButton", Rewarded, VideoReady, "click " + Gain + "#3/m_ItemButton", Rewarded, "wait 2",
            "screen " + Gain + "#1", "screen " + Gain + "#2", "screen " + Gain + "#3", "quit");

        // Item #1 reads Extend once the doubled multiplier runs, and item #3 reads 3/4 after
        // adding 10 diamonds.
        Assert.Contains(Gain + "#1/m_ItemButton/m_ItemBut_Text \"Extend\"", output);
        // About two seconds into a thirty-minute countdown, item #2 shows 00:29:5 followed by one
        // more digit.
        Assert.Matches("#2/m_ItemButton/m_ItemBut_Text \"00:29:5\\d\"", output);
        Assert.Contains(Gain + "#3/m_ItemButton/m_ItemBut_Text \"3/4\"", output);
        JObject data = PlayerProcess.ReadSave(save);
        Assert.Equal(2, (int)data["temporaryMultiple"]);
        Assert.Equal(10f, (float)data["gameGold"]);
        Assert.True((float)data["gold"] > 0f);
    }

    [Fact]
    public void DiamondsBuyAMultiplierAndATimeWarp()
    {
        string save = SaveWith(data =>
        {
            data["gameGold"] = 1000f;
            data["gold"] = 20f;
        });
        // Items #4 and #7 are bought with diamonds. The multiplier panel then shows x2 and the
        // collect mask shows a gold amount.
        string output = PlayerProcess.Run(save, "click " + Balls + "#1/m_ItemButton", "toggle Canvas/UIMain/_BottomToggle/Toggle0",
            "click " + Gain + "#4/m_ItemButton", "click " + Gain + "#7/m_ItemButton", "wait 1", "screen Canvas/UIMain/_CollectMask",
            "screen Canvas/UIMain/m_MultiplePanel", "wait 6", "quit");

        Assert.Contains("Canvas/UIMain/m_MultiplePanel/m_MultipleText \"x2\"", output);
        Assert.Contains("_GoldText", Shown(output, "Canvas/UIMain/_CollectMask/m_GoldCollectPanel/_GoldText"));
        JObject data = PlayerProcess.ReadSave(save);
        // Together the two purchases take 140 of the 1000 diamonds.
        Assert.Equal(1000f - 100f - 40f, (float)data["gameGold"]);
        Assert.True((float)data["gold"] > 20f);
    }

    [Fact]
    public void SettingsMuteTheButtonsAndOpenThePrivacyAgreement()
    {
        string output = PlayerProcess.Run(PlayerProcess.NewSave(), "toggle Canvas/UIMain/_BottomToggle/Toggle4", "click " + Settings + "#1/m_ItemButton",
            "click " + Settings + "#2/m_ItemButton", "screen " + Settings + "#1", "click Canvas/UIMain/EUAgreement/m_MainPanel/m_CloseBut",
            "screen Canvas/UIMain/EUAgreement", "click Canvas/UIMain/EUAgreement/m_ContinuePanel/m_AgreeBut",
            "click Canvas/UIMain/EUAgreement/m_MainPanel/m_ContinueBut", "screen Canvas/UIMain/EUAgreement",
            "click " + Settings + "#1/m_ItemButton", "quit");

        // A leading line break lets every echoed command start a part. parts[k] holds the k-th
        // command and what it printed; parts[0] holds what came before the first.
        string[] parts = ("\n" + output).Split("\n> ");
        // Once item #1 has switched audio off, neither its own click nor item #2's click makes a
        // sound.
        Assert.DoesNotContain("Audio: play", parts[2] + parts[3]);
        // The screen of item #1 now offers Turn on and shows the CloseAudio state.
        Assert.Contains(Settings + "#1/m_ItemButton/m_ItemBut_Text \"Turn on\"", parts[4]);
        Assert.Contains("<CloseAudio>", parts[4]);
        // Closing the agreement's main page brings up its continue page with an exit button.
        Assert.Contains("EUAgreement/m_ContinuePanel/m_ExitBut [button]", parts[6]);
        // Agreeing and then continuing closes the agreement.
        Assert.Contains("nothing shown at Canvas/UIMain/EUAgreement", parts[9]);
        // Switching audio back on plays sound again.
        Assert.Contains("Audio: play", parts[10]);
    }

    [Fact]
    public void TheSupplyTankHoldsAtMostFiveStars()
    {
        string save = SaveWith(data =>
        {
            data["level"] = 20;
            data["m_SupplyTankRewardIndex"] = 4;
            data["m_SupplyTankRewardTime"] = 100f;
        });
        // The tank starts at four of five stars. The first order takes it to five, and the second
        // click shows no ad because the tank is full.
        string output = PlayerProcess.Run(save, VideoReady, "click " + Balls + "/m_ItemButton", "click " + Tank + "/m_OrderButton", Rewarded,
            VideoReady, "click " + Tank + "/m_OrderButton", "quit");

        Assert.Single(Regex.Matches(output, "Android <- showAds"));
        JObject data = PlayerProcess.ReadSave(save);
        Assert.Equal(5, (int)data["m_SupplyTankRewardIndex"]);
        // The one accepted order adds four hours, 14400 seconds, to the 100 left, less up to five
        // seconds the run itself took.
        Assert.InRange((float)data["m_SupplyTankRewardTime"], 100f + 4 * 3600 - 5, 100f + 4 * 3600);
    }
}
