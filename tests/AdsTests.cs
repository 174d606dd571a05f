// The paths behind ads and the store: Android's messages through send, the game's
// calls to Android, and the store's unpaid answer, through the player.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

public class AdsTests
{
    /// <summary>
    /// Item paths in the gain and shop tabs' scroll lists; the tests reach further items by adding
    /// "#" and a number to the path.
    /// </summary>
    const string Gain = "Canvas/UIMain/_BottomContent/GainPanel/Scroll View/Viewport/Content/UIBottomPanelItem(Clone)";
    const string Shop = "Canvas/UIMain/_BottomContent/ShopPanel/Scroll View/Viewport/Content/UIBottomPanelItem(Clone)";
    /// <summary>
    /// An availability message as from the Android side: msgType 0 reports status, adType 2 is the
    /// video kind that pays rewards in these tests, and hasAd 1 says one is ready, while hasAd 0
    /// takes that back.
    /// </summary>
    const string VideoReady = "send UnityADSClass receivedAdMsg {\"msgType\":0,\"adType\":2,\"hasAd\":1}";

    /// <summary>
    /// Reads the JSON save the player wrote into the test's own save folder.
    /// </summary>
    static JObject Save(string save) => PlayerProcess.ReadSave(save);

    [Fact]
    public void AVideoReadyMessageSwitchesTheAdButtons()
    {
        // The gain tab is screened three times: before any ad message, after the ready message,
        // and after a message saying no video is ready.
        string output = PlayerProcess.Run(PlayerProcess.NewSave(), "toggle Canvas/UIMain/_BottomToggle/Toggle0", "screen " + Gain, VideoReady,
            "screen " + Gain + "#1", "send UnityADSClass receivedAdMsg {\"msgType\":0,\"adType\":2,\"hasAd\":0}", "screen " + Gain + "#2", "quit");

        // Only the output before the second screen command is checked here, so the button must
        // show as disabled while no ad has been reported.
        Assert.Contains(Gain + "/m_ItemButton [button, not interactable]", output.Split("> screen " + Gain + "#1")[0]);
        Assert.Contains(Gain + "#1/m_ItemButton [button]", output);
        Assert.Contains(Gain + "#2/m_ItemButton [button, not interactable]", output);
    }

    [Fact]
    public void ARewardedVideoStartsAutoAttackAndAFailedOneGivesNothing()
    {
        string save = PlayerProcess.NewSave();
        // The ready message comes first so the ad button can be clicked; a result message with
        // reward 0 stands for a failed video.
        string output = PlayerProcess.Run(save, VideoReady, "toggle Canvas/UIMain/_BottomToggle/Toggle0", "click " + Gain + "/m_ItemButton",
            "send UnityADSClass receivedAdMsg {\"msgType\":1,\"adType\":2,\"reward\":0}", "quit");

        Assert.Contains("Android <- showAds {\"adType\":2,\"adPlace\":102}", output);
        // A failed video leaves the auto-attack time at zero.
        Assert.Equal(0f, (float)Save(save)["AutoATKTime"]);

        // The same save runs again, now with reward 1; the two-second wait lets the damage text
        // switch to a countdown.
        output = PlayerProcess.Run(save, VideoReady, "toggle Canvas/UIMain/_BottomToggle/Toggle0", "click " + Gain + "/m_ItemButton",
            "send UnityADSClass receivedAdMsg {\"msgType\":1,\"adType\":2,\"reward\":1}", "wait 2", "screen " + Gain + "/_ItemDamageText", "quit");

        Assert.Contains(Gain + "/_ItemDamageText \"Time: ", output);
        // The granted auto-attack time, less what the run has already counted down, stays above
        // 1700.
        Assert.True((float)Save(save)["AutoATKTime"] > 1700f);
    }

    [Fact]
    public void TheStoreAnswersUnpaidForRemoveAdsAndADiamondPack()
    {
        string save = PlayerProcess.NewSave();
        // Toggle3 opens the shop tab; its first item asks for the ad removal and the next one for
        // a diamond pack, and the store declines both.
        string output = PlayerProcess.Run(save, "toggle Canvas/UIMain/_BottomToggle/Toggle3", "click " + Shop + "/m_ItemButton",
            "click " + Shop + "#1/m_ItemButton", "screen " + Shop, "quit");

        Assert.Contains("Store <- purchase noads", output);
        Assert.Contains("Store <- purchase coins20", output);
        // Splitting on the reason and subtracting one counts its occurrences: one decline for each
        // purchase.
        Assert.Equal(2, output.Split("purchase failed of reason : PaymentDeclined").Length - 1);
        Assert.Contains(Shop + "/m_ItemButton [button]", output);
        Assert.False((bool)Save(save)["removeADS"]);
        // gameGold holds the diamonds, so a declined pack leaves it at zero.
        Assert.Equal(0f, (float)Save(save)["gameGold"]);
    }

    [Fact]
    public void BeijingTimeChoosesTheNewOrOldPlayerDimension()
    {
        // The current date at UTC+8 in en-US form; the first whitespace-separated token keeps only
        // the date part.
        string today = DateTime.Now.ToUniversalTime().AddHours(8).ToString(new CultureInfo("en-US")).Split()[0];
        string save = PlayerProcess.NewSave();
        // A first run creates the player's save before the time messages are sent.
        PlayerProcess.Run(save, "quit");
        string output = PlayerProcess.Run(save, "send UnityADSClass GetBeiJingTime " + today + " 10:00:00",
            "send UnityADSClass GetBeiJingTime 1/1/2020 10:00:00", "quit");

        // parts[1] holds the answer to today's time and parts[2] the answer to an old date, which
        // counts the player as old.
        string[] parts = output.Split("> send");
        Assert.Contains("GameAnalytics dimension01 NewType", parts[1]);
        Assert.Contains("GameAnalytics dimension01 OldType", parts[2]);
    }

    // From level 11 the collect panel goes through an interstitial; its success pays out.
    [Fact]
    public void AnInterstitialsStatusMessageEndsInItsSuccess()
    {
        string save = SaveAt(11);
        // Interstitials are adType 1; the three-second wait lets the collect panel open, its
        // button asks Android for an interstitial at place 101, and msgType 2 with adPlayStatus 0
        // reports the play as done.
        string output = PlayerProcess.Run(save, "send UnityADSClass receivedAdMsg {\"msgType\":0,\"adType\":1,\"hasAd\":1}", "wait 3",
            "click Canvas/UIMain/_CollectMask/m_GoldCollectPanel/_CollectButton", "send UnityADSClass receivedAdMsg {\"msgType\":2,\"adType\":1,\"adPlayStatus\":0,\"adPlatform\":1}",
            "wait 4", "screen Canvas/UIMain/_AssetsText", "quit");

        Assert.Contains("Android <- showAds {\"adType\":1,\"adPlace\":101}", output);
        // After the four-second wait the assets text no longer reads zero, because the payout has
        // arrived.
        Assert.DoesNotContain("Canvas/UIMain/_AssetsText \"0\"", output);
        Assert.True((float)Save(save)["gold"] > 0f);
    }

    static string SaveAt(int level) => PlayerProcess.SaveWith(data =>
    {
        // The save time three hours back makes the start treat the player as away, and
        // currentCollect puts gold into the main collect button.
        data["version"] = DateTime.Now.AddHours(-3).ToString(new CultureInfo("en-US"));
        data["_TotalDamage"] = 50f;
        data["currentCollect"] = 40f;
        data["level"] = level;
    });

    // With no ad ready, each caller's no-ad path still pays: the main collect button's fallback
    // of NewShowVideoADS, and the offline panel's failure path of NewShowInteritals.
    [Fact]
    public void WithNoAdReadyTheFallbackPaysWithoutAnAd()
    {
        string save = SaveAt(11);
        // No ready message is sent, so both collect buttons take their no-ad path; the waits let
        // the panel open and the gold move.
        string output = PlayerProcess.Run(save, "wait 3", "click Canvas/UIMain/_CollectMask/m_GoldCollectPanel/_CollectButton", "wait 4",
            "click Canvas/UIMain/_CollectButton", "wait 4", "quit");

        Assert.DoesNotContain("Android <- showAds", output);
        Assert.Contains("click_main_collectGold_collect : ADSType-NoAD", output);
        Assert.Contains("click_offline_collect_12.27 : ADSType-NoAD", output);
        // The main collect button emptied the waiting gold.
        Assert.Equal(0f, (float)Save(save)["currentCollect"]);
    }
}
