// Rules the game rests on, through the game's own code in this process.
using GameBasic.IO;
using Xunit;

public class CsvDataTests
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
        // The text ends with a line break after the second row, yet only two rows come back, so
        // the trailing empty line yields no object.
        var rows = new CsvData("id,cost,name\r\n1,1.5,Red\r\n2,007\r\n").Parse<Row>().datas;

        Assert.Equal(2, rows.Count);
        Assert.Equal(1, rows[0].id);
        Assert.Equal(1.5f, rows[0].cost);
        Assert.Equal("Red", rows[0].name);
        // A short row leaves the missing cells at their defaults; "007" is read as the number 7.
        Assert.Equal(7f, rows[1].cost);
        Assert.Null(rows[1].name);
    }
}

/// <summary>
/// Each MathfExpand amount is a value plus a unit index, and one unit is a thousand of the unit
/// below. ADD(600, 1, 500, 1) sums to 1100 at unit 1 and carries to 1.1 at unit 2, with the 2 left
/// in the static ADDIndex.
/// </summary>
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
        // Unit 1 lies four units under unit 5, so the 999 is dropped and the result stays 2 at
        // unit 5.
        Assert.Equal(2f, MathfExpand.ADD(2, 5, 999, 1));
        Assert.Equal(5, MathfExpand.ADDIndex);
    }

    [Fact]
    public void SubtractGivesZeroWhenTheSecondUnitIsLarger()
    {
        Assert.Equal(0.5f, MathfExpand.SUB(1, 1, 500, 0), 3);
        // 900 at unit 0 minus 1 at unit 1 would go below zero and gives 0, while 5 minus 10 within
        // one unit stays -5.
        Assert.Equal(0f, MathfExpand.SUB(900, 0, 1, 1));
        Assert.Equal(-5f, MathfExpand.SUB(5, 0, 10, 0));
    }

    [Fact]
    public void CompareAndIndexFollowTheUnits()
    {
        Assert.True(MathfExpand.Compare(1, 2, 999, 1));
        Assert.True(MathfExpand.Compare(5, 1, 5, 1));
        Assert.False(MathfExpand.Compare(4, 1, 5, 1));
        // GetIndex moves the unit up once the value reaches 1000 and down when it falls under 1,
        // but never below unit 0.
        Assert.Equal(3, MathfExpand.GetIndex(1000, 2));
        Assert.Equal(1, MathfExpand.GetIndex(0.5f, 2));
        Assert.Equal(0, MathfExpand.GetIndex(0.5f, 0));
    }
}
