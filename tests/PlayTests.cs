// Balls and taps damage blocks, levels advance, gold is
// collected, and time away is paid out, through the player.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class PlayTests
{
    const string Ball1 = "Canvas/UIMain/_BottomContent/BallPanel/Scroll View/Viewport/Content/UIBottomPanelItem(Clone)#1/m_ItemButton";
    // The first level's boss block stands at the field's centre.
    const string TapBoss = "touch 540 1080";

    static float Number(string line) => float.Parse(Regex.Match(line, "\"([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);

    // What the N-th command printed (from 1).
    static string Part(string output, int command) => ("\n" + output).Split("\n> ")[command];

    static System.Collections.Generic.Dictionary<string, float> Blocks(string part) =>
        part.Split('\n').Where(l => Regex.IsMatch(l, "_HPText \"[0-9]")).ToDictionary(l => l.Split(' ')[0], Number);

    static float HitPoints(string part) => Blocks(part).Values.Sum();

    static JObject Save(string save) => PlayerProcess.ReadSave(save);

    [Fact]
    public void TappingABlockTakesTheTapDamage()
    {
        string output = PlayerProcess.Run(PlayerProcess.NewSave(), "screen WorldRoot/BossBlock", TapBoss, "screen WorldRoot/BossBlock", "quit");

        Assert.Equal(HitPoints(Part(output, 1)) - 1f, HitPoints(Part(output, 3)));
    }

    // The first boss dies under the tap; the next level's blocks have one and a half times the hit
    // points, and collect moves the waiting gold into the player's gold.
    [Fact]
    public void KilledBlocksAdvanceTheLevelAndCollectMovesTheGoldBelowLevel11()
    {
        string save = PlayerProcess.NewSave();
        PlayerProcess.Run(save, "quit");
        float first = (float)Save(save)["currentSquareHP"];
        string output = PlayerProcess.Run(save, TapBoss + " 3", "screen Canvas/UIMain",
            "click Canvas/UIMain/_CollectButton", "wait 4", "screen Canvas/UIMain/_AssetsText", "screen Canvas/UIMain/_CollectButton/_CollectButText", "quit");

        Assert.Contains("GameAnalytics progression Complete Level_1 Prestige_0", output);
        Assert.Contains("Canvas/UIMain/_LevelText \"2 Level\"", output);
        float waiting = Number(PlayerProcess.Shown(output.Split("> click")[0], "Canvas/UIMain/_CollectButton/_CollectButText").Replace("Collect\\n", ""));
        Assert.True(waiting > 0f);
        Assert.Equal(waiting, Number(PlayerProcess.Shown(output, "Canvas/UIMain/_AssetsText")));
        Assert.Contains("Canvas/UIMain/_CollectButton/_CollectButText \"Collect\\n0\"", output);
        JObject data = Save(save);
        Assert.Equal(5, (int)data["m_BossLevel"]);
        Assert.Equal(first * 1.5f, (float)data["currentSquareHP"], 3);
    }

    // Beside seven balls already bought, a new one joins; they damage blocks with no touch and stay
    // inside the walls (their centres never pass the walls' outer sides).
    [Fact]
    public void ABoughtBallDamagesBlocksWithNoTouch()
    {
        string save = PlayerProcess.SaveWith(data =>
        {
            data["level"] = 3;
            data["m_IsBossLevel"] = false;
            data["m_BossLevel"] = 6;
            data["gold"] = 10f;
            for (int i = 2; i <= 8; i++)
            {
                data["unlockBall"][i] = false;
            }
        });
        string[] idle = Enumerable.Repeat(new[] { "wait 10", "screen WorldRoot/BallList" }, 6).SelectMany(c => c).ToArray();
        string output = PlayerProcess.Run(save, new[] { "click " + Ball1, "screen WorldRoot" }.Concat(idle).Concat(new[] { "screen WorldRoot", "screen Canvas/UIMain", "quit" }).ToArray());

        Assert.Contains("WorldRoot/BallList/BallBody(Clone)#7 <RocketBall_1>", Part(output, 2));
        var before = Blocks(Part(output, 2));
        var later = Blocks(Part(output, 15));
        bool levelled = !Part(output, 16).Contains("\"3 Level\"");
        Assert.True(levelled || before.Any(b => !later.ContainsKey(b.Key) || later[b.Key] < b.Value));
        Assert.DoesNotContain("_CollectButText \"Collect\\n0\"", Part(output, 16));
        var places = Regex.Matches(output, @"BallBody\(Clone\)\S* <RocketBall_\d+> @(-?\d+),(-?\d+)");
        Assert.True(places.Count >= 48);
        Assert.All(places, p => Assert.True(Math.Abs(int.Parse(p.Groups[1].Value) - 540) <= 600 && Math.Abs(int.Parse(p.Groups[2].Value) - 1080) <= 600, p.Value));
    }

    static string SaveAway(double hours, float autoAttack) => PlayerProcess.SaveWith(data =>
    {
        data["version"] = DateTime.Now.AddHours(-hours).ToString(new CultureInfo("en-US"));
        data["_TotalDamage"] = 50f;
        data["AutoATKTime"] = autoAttack;
    });

    // Focus coming back after the start does not count the same time away again.
    [Fact]
    public void TimeAwayOpensTheCollectPanelAndRunsTimersDown()
    {
        string save = SaveAway(3, 20000f);

        string output = PlayerProcess.Run(save, "wait 3", "focus on", "screen Canvas/UIMain/_CollectMask", "screen Canvas/UIMain/_AssetsText",
            "click Canvas/UIMain/_CollectMask/m_GoldCollectPanel/_CollectButton", "wait 4", "screen Canvas/UIMain/_AssetsText", "quit");

        float earned = Number(PlayerProcess.Shown(output, "Canvas/UIMain/_CollectMask/m_GoldCollectPanel/_GoldText"));
        Assert.True(earned > 0f);
        Assert.Contains("Canvas/UIMain/_AssetsText \"0\"", Part(output, 4));
        Assert.DoesNotContain("Canvas/UIMain/_AssetsText \"0\"", Part(output, 7));
        Assert.InRange((float)Save(save)["AutoATKTime"], 9000f, 9300f);
    }

    [Fact]
    public void TimeAwayCountsAtMostTwoDays()
    {
        string save = SaveAway(24 * 5, 500000f);

        PlayerProcess.Run(save, "quit");

        Assert.InRange((float)Save(save)["AutoATKTime"], 327100f, 327200f);
    }
}
