using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests
{
    [Fact]
    public void ClawRewardHelperListsCoinsFirstThenEachClawShip()
    {
        Play.Reset();
        Engine.Build(() => new GameObject("Claw Rewards").AddComponent<ClawRewardHelper>());
        Assert.Equal(new[] { "Coins20", "Claw Crab", "Claw Squid" }, ClawRewardItemContainer.shipPrizes);
        Assert.Equal(new[] { -1, 14, 15 }, ClawRewardItemContainer.shipIds);
    }

    [Fact]
    public void ResizeGrowsWithNewOrGivenItemsAndShrinks()
    {
        object[] grown = new object[] { "a" }.Resize(3);
        Assert.Equal("a", grown[0]);
        Assert.NotNull(grown[2]);
        Assert.NotSame(grown[1], grown[2]);
        Assert.Equal(new[] { 1, 9, 9 }, new[] { 1 }.Resize(3, 9));
        Assert.Equal(new List<int> { 1, 2 }, new List<int> { 1, 2, 3 }.Resize(2));
        Assert.Equal(new List<int> { 0, 0 }, ((List<int>)null).Resize(2, 0));
    }

    [Fact]
    public void ShuffleKeepsTheSameItems()
    {
        int[] items = Enumerable.Range(0, 50).ToArray();
        Assert.Equal(Enumerable.Range(0, 50), items.Shuffle().OrderBy(i => i));
    }

    [Fact]
    public void HostStartsAndStopsOnQuit()
    {
        Play.Host("quit\n", Path.GetTempFileName());
    }
}

public class DataRuleTests
{
    [Fact]
    public void StripParenthesisDropsOnlyATrailingParenthesis()
    {
        Assert.Equal("Laser", "Laser(Clone)".StripParenthesis());
        Assert.Equal("Boss", "Boss (1)".StripParenthesis());
        Assert.Equal("(Big) Saw", "(Big) Saw".StripParenthesis());
    }

    [Fact]
    public void CsvRowKeepsQuotedCommasAndQuotes()
    {
        Assert.Equal(new[] { "1", "a, b", "say \"hi\"", "" }, DatabaseHelper.SplitCsvRow("1,\"a, b\",\"say \"\"hi\"\"\","));
    }

    [Fact]
    public void WeaponTableLoadsAndRefusesARowWithoutPrefab()
    {
        Play.Reset();
        Assert.Equal(Enumerable.Range(1, 15), DatabaseManager.GetItems<WeaponItem>().Select(w => w.id));
        Assert.Equal(4, WeaponDatabase.GetItem("Scythe").level);
        Assert.Equal("Prefabs/Weapons/Dagger", WeaponDatabase.GetItem(1).prefabPath);
        Assert.False(new WeaponItem().FeedData(new[] { "16", "Stick", "1" }));
    }
}
