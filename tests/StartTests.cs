// The game starts, shows its main screen and tabs, follows the language, and keeps its save.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class StartTests
{
    const string Settings = "Canvas/UIMain/_BottomContent/SettingPanel/Scroll View/Viewport/Content/UIBottomPanelItem(Clone)/_DropDown";

    [Fact]
    public void StartShowsTheMainScreenAndTheSaveIsReadBack()
    {
        string save = PlayerProcess.NewSave();
        // A screen command with no path prints the whole scene. The run then opens settings and
        // picks language 0.
        string first = PlayerProcess.Run(save, "screen", "toggle Canvas/UIMain/_BottomToggle/Toggle4", "select " + Settings + " 0", "quit");

        Assert.Contains("Canvas/UIMain/_AssetsText \"0\"", first);
        Assert.Contains("Canvas/UIMain/_LevelText \"1 Level\"", first);
        Assert.Contains("Canvas/UIMain/_CollectButton [button]", first);
        // Only the output before the first toggle command is the start screen, so the counts below
        // come from it alone.
        string screen = first.Split("> toggle")[0];
        Assert.Equal(5, Regex.Matches(screen, @"_BottomToggle/Toggle\d \[toggle").Count);
        Assert.Contains("_BottomToggle/Toggle1/Background/Label \"Rockets\"", first);
        int balls = Regex.Matches(screen, @"BallPanel/.*_ItemNameText").Count;
        // The ball panel lists 26 items at start.
        Assert.Equal(26, balls);
        Assert.Contains("Create new UserData", first);
        Assert.True(File.Exists(Path.Combine(save, "DefaultUser.json")));

        string second = PlayerProcess.Run(save, "screen Canvas/UIMain/_BottomToggle", "quit");

        Assert.DoesNotContain("Create new UserData", second);
        // Language 0, picked in the first run, now labels the first tab with 火箭 in place of
        // Rockets.
        Assert.Contains("Toggle1/Background/Label \"火箭\"", second);
    }
}
