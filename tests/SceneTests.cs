// The scene built in this process once (the game keeps its singletons in statics), for what no
// player can reach: the store's paid path, public calls the screens never make, the game's
// utilities and the small behaviours, each through the objects the scene gives them.
using System;
using System.IO;
using GameBasic;
using LanteVik;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Built once for the test class. The save folder is pointed at a fresh directory before
/// Scene.Build, so UserData reads and writes there. One frame then runs so the scene's objects are
/// set up before any test uses them.
/// </summary>
public class SceneFixture
{
    public SceneFixture()
    {
        Application.persistentDataPath = PlayerProcess.NewSave();
        Scene.Build(false);
        Engine.Frame();
    }
}

/// <summary>
/// Test classes in one xUnit collection run one after another, which the shared static singletons
/// require. Whatever one test changes is seen by the next, which is why each test resets what it
/// touches.
/// </summary>
[Collection("InProcess")]
public class SceneTests : IClassFixture<SceneFixture>
{
    const string Shop = "Canvas/UIMain/_BottomContent/ShopPanel/Scroll View/Viewport/Content/UIBottomPanelItem(Clone)";
    const string Balls = "Canvas/UIMain/_BottomContent/BallPanel/Scroll View/Viewport/Content/UIBottomPanelItem(Clone)";

    static UserData Player => UserData.instance;

    /// <summary>
    /// Steps frames until game time has moved on by the given seconds. At 60 frames a second,
    /// Run(0.1f) is about six frames.
    /// </summary>
    static void Run(float seconds)
    {
        for (float end = Time.time + seconds; Time.time < end;)
        {
            Engine.Frame();
        }
    }

    // What the game prints to standard output and error while the action runs.
    static string Printed(Action action)
    {
        // Both streams go to one writer and are put back in the finally block, so a throwing
        // action does not leave the console redirected for later tests.
        TextWriter output = Console.Out;
        TextWriter error = Console.Error;
        var captured = new StringWriter();
        Console.SetOut(captured);
        Console.SetError(captured);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(output);
            Console.SetError(error);
        }
        return captured.ToString();
    }

    /// <summary>
    /// Puts the player back to no paid state and no ad ready, the state the ad tests start from and
    /// leave behind.
    /// </summary>
    static void NoAds()
    {
        Player.removeADS = false;
        Player.m_IsSubscription = false;
        UnityADSClass.m_Instance.m_HasVideoADS = false;
        UnityADSClass.m_Instance.m_HasScreenADS = false;
    }

    // Each paid state is bought through the store, paid by the test's seam: removed ads skip the
    // placements that have a fallback, and the subscription takes a fifth off ball costs until the
    // start's check finds its days over.
    [Fact]
    public void APaidStoreGrantsRemoveAdsDiamondsAndTheSubscription()
    {
        UnityADSClass ads = UnityADSClass.m_Instance;
        NoAds();
        // While this is set, each purchase completes with a receipt naming the product id. It is
        // cleared again below so later tests buy nothing.
        StandInStore.PayHandler = product => "{\"Store\":\"test\",\"TransactionID\":\"" + product.definition.id + "\"}";
        float diamonds = Player.gameGold;
        // Toggle3 opens the shop; its first item removes ads and its second adds diamonds.
        Commands.Run("toggle Canvas/UIMain/_BottomToggle/Toggle3");
        Commands.Run("click " + Shop + "/m_ItemButton");
        Commands.Run("click " + Shop + "#1/m_ItemButton");

        Assert.True(Player.removeADS);
        Assert.False(Commands.Find(Shop + "/m_ItemButton").GetComponent<Button>().interactable);
        Assert.True(Player.gameGold > diamonds);
        // Even with both ad kinds ready, placement 2 now shows no ad and runs its fallback once.
        ads.m_HasScreenADS = true;
        ads.m_HasVideoADS = true;
        int fallbacks = 0;
        Assert.DoesNotContain("Android <- showAds", Printed(() => ads.ShowADSAndReward(2, () => fallbacks++)));
        Assert.Equal(1, fallbacks);

        // The subscription panel's button buys the subscription through the same payment handler.
        Commands.Run("click Canvas/UIMain/m_SubscriptionOpenButton");
        Commands.Run("click Canvas/UIMain/m_SubscriptionPanel/m_SubscriptionButton");
        StandInStore.PayHandler = null;

        Assert.True(Player.m_IsSubscription);
        Assert.Equal(2, Player.m_SubscriptionMultiple);
        // Ball item #2's button reads 240, a fifth off a full price of 300.
        Assert.Equal("240", Commands.Find(Balls + "#2/m_ItemButton/m_ItemBut_Text").GetComponent<Text>().text);
        // ContrastSubscription measures the days since the stored subscription start: 10 days
        // keeps the subscription and 40 days ends it.
        Player.m_SubscriptionVersion = DateTime.Now.AddDays(-10).ToString();
        Player.ContrastSubscription();
        Assert.True(Player.m_IsSubscription);
        Player.m_SubscriptionVersion = DateTime.Now.AddDays(-40).ToString();
        Player.ContrastSubscription();
        Assert.False(Player.m_IsSubscription);
        NoAds();
    }

    [Fact]
    public void ShowADSAndRewardShowsAnAdOrRunsEachPlacesFallback()
    {
        UnityADSClass ads = UnityADSClass.m_Instance;
        NoAds();
        // With no unit carried, total damage of 100 is exactly what placement 2 pays as gold.
        Player._TotalDamage = 100f;
        Player._TotalDamageIndex = 0;
        Player.gold = 0f;
        Player.goldIndex = 0;
        int fallbacks = 0;

        // No video is ready, so placement 2 pays at once and gold becomes 100, while placement 10
        // runs its fallback instead.
        ads.ShowADSAndReward(2);
        Assert.Equal(100f, Player.gold);
        ads.ShowADSAndReward(10, () => fallbacks++);
        Assert.Equal(1, fallbacks);

        ads.m_HasVideoADS = true;
        // With a video ready, placement 4 prints a showAds call to the Android side and keeps 4 as
        // the pending placement.
        Assert.Contains("Android <- showAds", Printed(() => ads.ShowADSAndReward(4)));
        Assert.Equal(4, ads.m_AdPlace);
        // A banner that loads during the video does not take the reward's place, and one that
        // shows later does not count as an ad that takes the player away (which hides the next
        // offline earnings).
        Player.AutoATKTime = 0f;
        // A banner-loaded message arrives first, then a rewarded video close, and the reward for
        // placement 4 adds auto-attack time.
        ads.receivedAdMsg("{\"msgType\":0,\"adType\":0,\"hasAd\":1}");
        ads.receivedAdMsg("{\"msgType\":1,\"adType\":2,\"reward\":1}");
        Assert.True(Player.AutoATKTime > 0f);
        Player.AutoATKTime = 0f;
        // A banner loaded after the reward leaves m_ADSPlaying false.
        ads.receivedAdMsg("{\"msgType\":0,\"adType\":0,\"hasAd\":1}");
        Assert.False(ads.m_ADSPlaying);

        // A video for the doubled offline gold that is closed early pays nothing.
        Player._TotalDamage = 100f;
        ads.m_HasVideoADS = true;
        ads.ShowADSAndReward(3);
        // A reward of 0 means the video was closed early, so gold stays at the 100 paid earlier.
        ads.receivedAdMsg("{\"msgType\":1,\"adType\":2,\"reward\":0}");
        Assert.Equal(100f, Player.gold);
        NoAds();
    }

    [Fact]
    public void IncomeShowsTenMinutesOfDamage()
    {
        NoAds();
        Player.gold = 20f;
        // Buys the first ball with the 20 gold and lets it hit blocks for four seconds, so there
        // is damage for the income to build on.
        GameMain.uiMain.GetBallPanel().BallOnClick(1);
        Run(4f);
        float gold = Player.gold;
        int goldIndex = Player.goldIndex;
        UnityADSClass.m_Instance.GetIncome(1);
        Engine.Frame();
        Assert.StartsWith("+", GameMain.uiMain._GoldTipsText.text);
        Assert.NotEqual("+0", GameMain.uiMain._GoldTipsText.text);
        // Compare is true when the first amount is at least the second, so false here means gold
        // grew.
        Assert.False(MathfExpand.Compare(gold, goldIndex, Player.gold, Player.goldIndex));
    }

    // A boosters panel built while a video is ready keeps fast cash off during its cooldown and
    // free diamonds off when none are left.
    [Fact]
    public void ABoostersPanelBuiltWithAVideoReadyKeepsSpentBoostersOff()
    {
        NoAds();
        // These values are set before the panel is built, so its checks at build time see a ready
        // video, a 100-second income cooldown and no free diamonds left.
        UnityADSClass.m_Instance.m_HasVideoADS = true;
        Player.m_InComeDelay = 100f;
        int free = Player.currentfreeCount;
        Player.currentfreeCount = 0;
        // A new panel is made from the prefab under the bottom content, so the checks run when it
        // is built are the ones being tested.
        UIBottomPanel panel = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/BottomPanel"), GameMain.uiMain._BottomContent.transform).GetComponent<UIBottomPanel>();
        Engine.Frame();

        Assert.True(panel.m_AutoATKItem.m_ItemButton.interactable);
        Assert.False(panel.m_Income.m_ItemButton.interactable);
        Assert.False(panel.m_FreeGameGoldItem.m_ItemButton.interactable);
        // The panel is removed and the changed values restored, because the scene is shared with
        // the other tests.
        UnityEngine.Object.Destroy(panel.gameObject);
        Player.m_InComeDelay = 0f;
        Player.currentfreeCount = free;
        NoAds();
    }

    // A tap on a block that has no hit points left turns every ball without an error.
    [Fact]
    public void ATapOnABlockWithNoHitPointsLeftTurnsEveryBall()
    {
        Player.gold = 1000f;
        GameMain.uiMain.GetBallPanel().BallOnClick(1);
        GameMain.uiMain.GetBallPanel().BallOnClick(2);
        Run(1f);
        // Takes the first active block, or the boss block when no normal block is active.
        BlockBody block = GameMain.worldRoot._squareParent.Find(b => b.gameObject.activeInHierarchy) ?? GameMain.worldRoot.m_BossBlock;
        block._CurrentHP = 0f;
        // The touch command takes screen pixels, so the block's world position is projected
        // through the main camera.
        Vector3 pixel = Camera.main.WorldToScreenPoint(block.transform.position);

        Assert.DoesNotContain("Exception", Printed(() => Commands.Run("touch " + (int)pixel.x + " " + (int)pixel.y)));
    }

    [Fact]
    public void TheLoadingMaskShowsAVideoOnceReadyOrFailsWhenItsTimeRunsOut()
    {
        NoAds();
        int failed = 0;
        // With no video ready, the mask's wait runs out within six seconds; it then calls the
        // failure action and hides.
        GameMain.uiMain.OpenLoadingMask(() => { }, () => failed++);
        Run(6f);
        Assert.True(failed > 0);
        Assert.False(GameMain.uiMain.m_ADSLoadingMask.gameObject.activeSelf);

        GameMain.uiMain.OpenLoadingMask(() => { }, () => failed++);
        Run(1f);
        // A video that becomes ready while the mask waits is shown within 0.1 seconds, and the
        // mask closes.
        UnityADSClass.m_Instance.m_HasVideoADS = true;
        string printed = Printed(() => Run(0.1f));
        Assert.Contains("Android <- showAds {\"adType\":2", printed);
        Assert.False(GameMain.uiMain.m_ADSLoadingMask.gameObject.activeSelf);
        NoAds();
    }

    [Fact]
    public void GetBottomPanelKeepsTheIndexInRange()
    {
        // Indexes are clamped. -3 gives the first panel, the boosters, and 9 gives index 4, the
        // settings panel.
        Assert.Same(GameMain.uiMain.GetBoostersPanel(), GameMain.uiMain.GetBottomPanel(-3));
        Assert.Same(GameMain.uiMain.GetBottomPanel(4), GameMain.uiMain.GetBottomPanel(9));
        Assert.Equal("SettingPanel", GameMain.uiMain.GetBottomPanel(9).name);
    }

    [Fact]
    public void TheSchedulerRunsAfterItsDelayAndAKeyReplacesOrRemoves()
    {
        LogicScheduler scheduler = GameMain.instance.mLogicScheduler;
        int first = 0;
        int second = 0;
        int removed = 0;
        // A second Schedule under key a replaces the first one, and UnSchedule drops the call
        // under key b before it runs.
        scheduler.Schedule(() => first++, 0.5f, "a");
        scheduler.Schedule(() => second++, 0.5f, "a");
        scheduler.Schedule(() => removed++, 0.5f, "b");
        scheduler.UnSchedule("b");
        int repeats = 0;
        Action repeat = null;
        // The action schedules itself again from inside its own call, twice, so it runs three
        // times, at about 0.1, 0.2 and 0.3 seconds.
        repeat = () =>
        {
            if (++repeats < 3)
            {
                scheduler.Schedule(repeat, 0.1f, "c");
            }
        };
        scheduler.Schedule(repeat, 0.1f, "c");

        // 29 frames come to about 0.483 seconds, just short of the 0.5-second delay; the next 0.1
        // seconds pass it.
        for (int i = 0; i < 29; i++)
        {
            Engine.Frame();
        }
        Assert.Equal(0, second);
        Run(0.1f);
        Assert.Equal(0, first);
        Assert.Equal(1, second);
        Assert.Equal(0, removed);
        Assert.Equal(3, repeats);
    }

    [Fact]
    public void TheFrameCounterAndDebugSwitchFollowWhatTheySee()
    {
        // This counter is created outside the scene and driven by hand, one Update per frame, so
        // after 60 frames it should land near 60.
        var fps = new FPSCounter();
        for (int i = 0; i < 60; i++)
        {
            Engine.Frame();
            fps.Update();
        }
        Assert.InRange(fps.fps, 55, 65);

        // OpenDeBug("0") silences DeBug.LogError and "1" lets it print; it is left at "0"
        // afterwards.
        UnityADSClass.m_Instance.OpenDeBug("0");
        Assert.Equal("", Printed(() => DeBug.LogError("hidden")));
        UnityADSClass.m_Instance.OpenDeBug("1");
        Assert.Contains("shown", Printed(() => DeBug.LogError("shown")));
        UnityADSClass.m_Instance.OpenDeBug("0");

        // The BoolFunc helpers combine conditions into new functions, which only give their answer
        // when called with ().
        Assert.True(BoolFunc.All(ConstValue.TRUE, BoolFunc.Not(ConstValue.FALSE))());
        Assert.False(BoolFunc.Any(ConstValue.FALSE, BoolFunc.Not(ConstValue.TRUE))());
    }

    // A block the game makes hands its colours to ColorHSV in its Awake.
    [Fact]
    public void ABlocksColourMovesFromItsEndColourAsItLosesHitPoints()
    {
        GameObject made = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/SquarePrefabs/SuqareBody"), Vector3.zero, Quaternion.identity);
        // The block component sits on the prefab's first child, and its Awake has already run by
        // the time Instantiate returns.
        BlockBody block = made.transform.GetChild(0).GetComponent<BlockBody>();
        float full;
        float half;
        // Full hit points give the end colour's hue, and half the hit points give half that hue.
        Color.RGBToHSV(ColorHSV.ChangeColorHSV(1f), out full, out _, out _);
        Color.RGBToHSV(ColorHSV.ChangeColorHSV(0.5f), out half, out _, out _);
        float green;
        Color.RGBToHSV(block.m_EndColor, out green, out _, out _);

        UnityEngine.Object.Destroy(made);

        Assert.Equal(green, full, 3);
        Assert.Equal(green / 2f, half, 3);
    }

    [Fact]
    public void SavesAreWrittenReadAndDeleted()
    {
        Player.gold = 123f;
        // Save writes at once, so Load reads 123 back straight away.
        Player.Save();
        Assert.Equal(123f, UserData.Load().gold);

        // Twenty background saves run in a row, and the wait passes only once the file holds the
        // last value, 20.
        for (int i = 1; i <= 20; i++)
        {
            Player.gold = i;
            Player.SaveAsync();
        }
        PlayerProcess.WaitForSave(Application.persistentDataPath, data => (float)data["gold"] == 20f);

        string info = Path.Combine(Application.persistentDataPath, "GameResInfo.json");
        GameResInfo.instance.Save(info);
        // GameResInfo's saved file holds only its version field.
        Assert.Equal("{\"version\":\"" + GameResInfo.instance.version + "\"}", File.ReadAllText(info));

        // UpdateUnLockBallData copies each ball's islock into the player's unlockBall and saves in
        // the background. Setting islock back afterwards leaves the copy unchanged.
        GameResInfo.instance.BallBodyData[3].islock = false;
        GameResInfo.instance.UpdateUnLockBallData();
        GameResInfo.instance.BallBodyData[3].islock = true;
        Assert.False(Player.unlockBall[3]);
        Assert.True(Player.unlockBall[4]);
        PlayerProcess.WaitForSave(Application.persistentDataPath, data => !(bool)data["unlockBall"][3]);

        // DeleteUserData returns an action that removes the save file only when it is executed.
        UserData.DeleteUserData().Execute();
        Assert.False(File.Exists(UserData.GetSavePath()));
    }

    [Fact]
    public void SmallBehavioursDoTheirPart()
    {
        // Lets a gold count-up that shows and hides the same text, and its pending hide, end first.
        GameObject tips = GameMain.uiMain._GoldTipsText.gameObject;
        // Ten hidden seconds let any count-up or pending hide left by earlier tests finish. Shown
        // again, the tip hides itself between 3.9 and 4.1 seconds later.
        tips.SetActive(false);
        Run(10f);
        tips.SetActive(true);
        Run(3.9f);
        Assert.True(tips.activeSelf);
        Run(0.2f);
        Assert.False(tips.activeSelf);

        // The panel shows the amount with a doubling mark and closes itself after about two
        // seconds.
        GameMain.uiMain.m_AddGoldPanel.OpenAddGoldPanel("500");
        Assert.Equal("500 ×2", GameMain.uiMain.m_AddGoldPanel.m_AddGoldText.text);
        Run(2.1f);
        Assert.False(GameMain.uiMain.m_AddGoldPanel.gameObject.activeSelf);

        // The subscription button (shown while not subscribed) pulses on its curve once every rhythm.
        NoAds();
        Transform pulse = GameMain.uiMain.m_SubscriptionOpenButton.transform;
        // The button is forced visible. Over 180 frames, about three seconds, its scale peaks
        // between 1.15 and 1.2.
        pulse.gameObject.SetActive(true);
        float largest = 0f;
        for (int i = 0; i < 180; i++)
        {
            Engine.Frame();
            largest = Math.Max(largest, pulse.localScale.x);
        }
        Assert.InRange(largest, 1.15f, 1.2f);

        TestLoadScreen load = Commands.Find("Canvas/LoadScreen").GetComponent<TestLoadScreen>();
        int ticks = 0;
        // With these arguments the action ticks three times within 1.1 seconds, once at the start
        // and then every half second.
        load.m_DelayAct = new TimedAction(() => ticks++, 0f, 0.5f);
        load.gameObject.SetActive(true);
        Run(1.1f);
        Assert.Equal(3, ticks);

        TipsManager pointer = GameMain.uiMain.m_Tips;
        // The pointer moves towards the target and more than halves its distance within a second.
        pointer.StartTips(new Vector2(3f, 3f));
        float before = Vector2.Distance(pointer.m_TipsObject.position, new Vector2(3f, 3f));
        Run(1f);
        Assert.True(Vector2.Distance(pointer.m_TipsObject.position, new Vector2(3f, 3f)) < before / 2f);

        Player.gold = 20f;
        GameMain.uiMain.GetBallPanel().BallOnClick(1);
        Run(0.1f);
        // The first ball's trail draws at sorting order -1, behind renderers at the default order
        // 0.
        TrailRenderer trail = GameMain.worldRoot._BallList.transform.GetChild(0).GetChild(0).GetComponent<TrailRenderer>();
        Assert.Equal(-1, trail.sortingOrder);
    }

    // The gold award tip, which only code opens: collect gives the waiting gold.
    [Fact]
    public void TheGoldAwardTipCollectsTheWaitingGold()
    {
        NoAds();
        Player.gold = 0f;
        Player.goldIndex = 0;
        // InitInfo(1) puts the game's current gold, 30 at unit 0, into award text 1. Collecting
        // then adds that gold to the player's and hides the tip.
        GameMain.instance._CurrentGold = 30f;
        GameMain.instance._CurrentGoldIndex = 0;
        GameMain._uiAwardTip.InitInfo(1);
        Assert.Equal("30", GameMain._uiAwardTip.awardTipAllText[1].text);

        Commands.Run("click Canvas/UIAwardTip/collectButton");

        Assert.Equal(30f, Player.gold);
        Assert.False(GameMain._uiAwardTip.gameObject.activeSelf);
    }
}
