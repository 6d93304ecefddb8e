/*
 * Checks small helpers: the claw reward list, the Resize and Shuffle extensions, and the host
 * loop's start and stop.
 */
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
        // Growing an object array fills the new slots with distinct new objects. An int array or a
        // null list takes the given fill value instead, and a list can also shrink.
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
        // The test has no assertions: it passes if Host returns after reading the quit command
        // rather than hanging or throwing.
        Play.Host("quit\n", Path.GetTempFileName());
    }
}
