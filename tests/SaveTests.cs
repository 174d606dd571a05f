// Saving and loading, the privacy consent, and the developer panel, through the player.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

public class SaveTests
{
    const string Balls = "Canvas/UIMain/_BottomContent/BallPanel/Scroll View/Viewport/Content/UIBottomPanelItem(Clone)";
    const string Settings = "Canvas/UIMain/_BottomContent/SettingPanel/Scroll View/Viewport/Content/UIBottomPanelItem(Clone)";
    const string Secret = "Canvas/SecretUI";

    [Fact]
    public void PausingWritesTheSaveWithTheTime()
    {
        // A first game's pause records the time, and the game writes in the background while it runs.
        string save = PlayerProcess.NewSave();
        using (var player = new PlayerSession(save))
        {
            player.Do("wait 1");
            // The file is deleted first, so WaitForSave can only return a save written by the
            // pause and not an earlier write.
            File.Delete(PlayerProcess.SavePath(save));
            player.Do("pause");
            JObject data = PlayerProcess.WaitForSave(save, written => true);
            // The version field holds the save time in en-US date format, and it must lie within
            // two minutes of now.
            DateTime version = DateTime.Parse((string)data["version"], new CultureInfo("en-US"));
            Assert.True(Math.Abs((DateTime.Now - version).TotalMinutes) < 2);
            Assert.False((bool)data["firstGame"]);
        }
    }

    [Fact]
    public void TheNextStartReadsThePlayerBack()
    {
        string save = PlayerProcess.SaveWith(data =>
        {
            data["gold"] = 20f;
            data["AutoATKTime"] = 1000f;
        });
        // The first start unlocks the first ball with the 20 gold, opens the settings tab,
        // switches the audio item off and picks language 0. The second start below reads each of
        // these back, including the 10 gold left.
        PlayerProcess.Run(save, "click " + Balls + "#1/m_ItemButton", "toggle Canvas/UIMain/_BottomToggle/Toggle4",
            "click " + Settings + "#1/m_ItemButton", "select " + Settings + "/_DropDown 0", "quit");

        // Clicking settings item #2 would play a sound if audio were on, so the absence of any
        // "Audio: play" shows the muted state came back.
        string output = PlayerProcess.Run(save, "screen WorldRoot/BallList", "screen Canvas/UIMain/_AssetsText", "toggle Canvas/UIMain/_BottomToggle/Toggle4",
            "screen " + Settings, "screen " + Settings + "#1", "click " + Settings + "#2/m_ItemButton", "quit");

        Assert.DoesNotContain("Create new UserData", output);
        Assert.Contains("WorldRoot/BallList/BallBody(Clone) <RocketBall_1>", output);
        Assert.Contains("Canvas/UIMain/_AssetsText \"10\"", output);
        Assert.Contains(Settings + "/_ItemNameText \"语言\"", output);
        Assert.Contains(Settings + "#1/m_ItemButton/m_ItemBut_Text \"开启\"", output);
        Assert.DoesNotContain("Audio: play", output);
        // The auto-attack timer of 1000 runs down while the player runs, so after two short runs
        // it sits a little under where it started.
        Assert.InRange((float)PlayerProcess.ReadSave(save)["AutoATKTime"], 990f, 1000f);
    }

    [Fact]
    public void ABrokenSaveStartsANewPlayer()
    {
        // A valid save is made and then cut off mid-JSON. The player cannot read it, so it creates
        // a new user with 0 gold rather than 5 or 500.
        string save = PlayerProcess.SaveWith(data => data["gold"] = 500f);
        File.WriteAllText(PlayerProcess.SavePath(save), "{ \"gold\": 5");

        string output = PlayerProcess.Run(save, "screen Canvas/UIMain/_AssetsText", "quit");

        Assert.Contains("Create new UserData", output);
        Assert.Contains("Canvas/UIMain/_AssetsText \"0\"", output);
    }

    /// <summary>
    /// Reads the player's preference file, where the consent answer is kept under secretAgree.
    /// </summary>
    static JObject Prefs(string save) => JObject.Parse(File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));

    [Fact]
    public void TheConsentPagesStoreTheAnswerAcrossStarts()
    {
        string save = PlayerProcess.NewSave();
        // showStart opens the consent start page, and the screens between clicks show its msg2 and
        // the re-ask page's btn3. Then btn2 on the re-ask page closes the pages and stores the
        // answer as 1.
        string output = PlayerProcess.Run(save, "send " + Secret + " showStart", "click " + Secret + "/startUI/askbg/btn8", "screen " + Secret,
            "click " + Secret + "/startUI/askbg/btn1", "screen " + Secret, "click " + Secret + "/startUI/reAskbg/btn2", "screen " + Secret, "quit");

        Assert.Contains(Secret + "/startUI/askbg/msg2", output);
        Assert.Contains(Secret + "/startUI/reAskbg/btn3 [button]", output);
        Assert.Contains("nothing shown at " + Secret, output);
        // A start that only quits must keep the stored answer, so it is still 1 afterwards.
        PlayerProcess.Run(save, "quit");
        Assert.Equal(1, (int)Prefs(save)["secretAgree"]);

        // btn3 on the re-ask page quits the application. The following screen command is therefore
        // never read, no quit command is needed, and the answer is stored as 0.
        output = PlayerProcess.Run(save, "send " + Secret + " showStart", "click " + Secret + "/startUI/askbg/btn1",
            "click " + Secret + "/startUI/reAskbg/btn3", "screen " + Secret);
        Assert.Contains("Application.Quit", output);
        Assert.DoesNotContain("> screen", output);
        Assert.Equal(0, (int)Prefs(save)["secretAgree"]);
    }

    [Fact]
    public void TheDataPageCanDeleteTheAnswerAndQuit()
    {
        string save = PlayerProcess.NewSave();
        // On the data page, btn5 brings up the collection message, whose btn6 stores 0 and quits.
        // In the second start, btn4 quits after emptying the preference file.
        string output = PlayerProcess.Run(save, "send " + Secret + " showDataMgr", "click " + Secret + "/dataMgrUI/btnbg/btn5",
            "screen " + Secret, "click " + Secret + "/dataMgrUI/collectMsg/btn6");

        Assert.Contains(Secret + "/dataMgrUI/collectMsg/btn6 [button]", output);
        Assert.Contains("Application.Quit", output);
        Assert.Equal(0, (int)Prefs(save)["secretAgree"]);

        output = PlayerProcess.Run(save, "send " + Secret + " showDataMgr", "click " + Secret + "/dataMgrUI/btnbg/btn4");
        Assert.Contains("Application.Quit", output);
        Assert.Empty(Prefs(save));
    }

    [Fact]
    public void TheDeveloperPanelScalesTimeAndAddsGoldAndLevels()
    {
        const string Panel = "Canvas/UIMain/m_DeveloperModePanel";
        string save = PlayerProcess.SaveWith(data => data["AutoATKTime"] = 100f);
        // RunWith adds the --developer argument, which brings up the developer panel. The
        // time-scale button is pressed once before the 600 frames and twice after them.
        string output = PlayerProcess.RunWith(new[] { "--developer" }, save, "wait 2", "screen Canvas/UIMain/m_FPSPanle",
            "click " + Panel + "/m_TimeScaleButton", "frames 600", "click " + Panel + "/m_TimeScaleButton", "click " + Panel + "/m_TimeScaleButton",
            "click " + Panel + "/m_AddGoldButton", "click " + Panel + "/m_AddLevelButton", "quit");

        // Frames step a sixtieth of a second, so the counter shows 16.7 ms and 60 FPS.
        Assert.Contains("Canvas/UIMain/m_FPSPanle \"Delay：16.7 ms; FPS: 60\"", output);
        JObject data = PlayerProcess.ReadSave(save);
        // Ten seconds of frames at twice the speed take twenty seconds off the timer.
        Assert.InRange((float)data["AutoATKTime"], 76f, 80f);
        Assert.Equal(500f, (float)data["gold"]);
        Assert.Equal(11, (int)data["level"]);
        // A start without the argument shows no developer panel on the main screen.
        Assert.DoesNotContain("m_DeveloperModePanel", PlayerProcess.Run(PlayerProcess.NewSave(), "screen Canvas/UIMain", "quit"));
    }
}
