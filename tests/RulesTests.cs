// Rules the jobs rest on, through the game's own code in this process.
using System.Collections.Generic;
using GameBasic;
using GameBasic.IO;
using UnityEngine;
using Xunit;

public class CvsDataTests
{
    [System.Serializable]
    public class Row
    {
        public int id;
        public float cost;
        public string name;
    }

    [Fact]
    public void RowsBecomeTypedObjects()
    {
        var rows = new CvsData("id,cost,name\r\n1,1.5,Red\r\n2,007\r\n").Parse<Row>().datas;

        Assert.Equal(2, rows.Count);
        Assert.Equal(1, rows[0].id);
        Assert.Equal(1.5f, rows[0].cost);
        Assert.Equal("Red", rows[0].name);
        // A short row leaves the missing cells at their defaults; "007" is read as the number 7.
        Assert.Equal(7f, rows[1].cost);
        Assert.Null(rows[1].name);
    }
}

public class MathfExpandTests
{
    [Fact]
    public void AddCarriesIntoTheNextUnit()
    {
        float sum = MathfExpand.ADD(600, 1, 500, 1);
        Assert.Equal(1.1f, sum, 3);
        Assert.Equal(2, MathfExpand.ADDIndex);
    }

    [Fact]
    public void AddScalesTheSmallerUnitAndIgnoresAFarOne()
    {
        Assert.Equal(1.5f, MathfExpand.ADD(1, 1, 500, 0), 3);
        Assert.Equal(1, MathfExpand.ADDIndex);
        Assert.Equal(2f, MathfExpand.ADD(2, 5, 999, 1));
        Assert.Equal(5, MathfExpand.ADDIndex);
    }

    [Fact]
    public void SubtractGivesZeroWhenTheSecondUnitIsLarger()
    {
        Assert.Equal(0.5f, MathfExpand.SUB(1, 1, 500, 0), 3);
        Assert.Equal(0f, MathfExpand.SUB(900, 0, 1, 1));
        Assert.Equal(-5f, MathfExpand.SUB(5, 0, 10, 0));
    }

    [Fact]
    public void CompareAndIndexFollowTheUnits()
    {
        Assert.True(MathfExpand.Compare(1, 2, 999, 1));
        Assert.True(MathfExpand.Compare(5, 1, 5, 1));
        Assert.False(MathfExpand.Compare(4, 1, 5, 1));
        Assert.Equal(3, MathfExpand.GetIndex(1000, 2));
        Assert.Equal(1, MathfExpand.GetIndex(0.5f, 2));
        Assert.Equal(0, MathfExpand.GetIndex(0.5f, 0));
    }
}

[Collection("InProcess")]
public class TimedActionTests
{
    static void RunFrames(int frames, params TimedAction[] actions)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            foreach (TimedAction action in actions)
            {
                action.Update();
            }
        }
    }

    [Fact]
    public void RunsAfterItsDelayThenEveryInterval()
    {
        int runs = 0;
        var action = new TimedAction(() => runs++, 1f, 0.5f);

        RunFrames(55, action);
        Assert.Equal(0, runs);
        RunFrames(10, action);
        Assert.Equal(1, runs);
        RunFrames(60, action);
        Assert.Equal(3, runs);
    }

    [Fact]
    public void WithoutIntervalRunsOnce()
    {
        int runs = 0;
        var action = new TimedAction(() => runs++, 0.5f);

        RunFrames(120, action);
        Assert.Equal(1, runs);
    }

    [Fact]
    public void StartInsideTheActionTimesTheNextRunFromTheDelay()
    {
        // As RandomBonus does: the action restarts its own wait when it has shown a bonus.
        int runs = 0;
        TimedAction action = null;
        action = new TimedAction(() =>
        {
            runs++;
            action.Start();
        }, 2f, 0.1f);

        RunFrames(125, action);
        Assert.Equal(1, runs);
        RunFrames(60, action);
        Assert.Equal(1, runs);
        RunFrames(70, action);
        Assert.Equal(2, runs);
    }
}

[Collection("InProcess")]
public class UserDataTests
{
    [Fact]
    public void SavedPlayerIsReadBackAndABrokenFileGivesANewOne()
    {
        Application.persistentDataPath = PlayerProcess.NewSave();
        GamePersist.Init();
        GameResInfo.Init();
        UserData player = UserData.CreateNewUser();
        player.gold = 123f;
        player.level = 7;
        player.Save();

        UserData back = UserData.Load();
        Assert.Equal(123f, back.gold);
        Assert.Equal(7, back.level);

        System.IO.File.WriteAllText(UserData.GetSavePath(), "{ broken");
        UserData fresh = UserData.Load();
        Assert.Equal(0f, fresh.gold);
        Assert.Equal(1, fresh.level);
    }
}
