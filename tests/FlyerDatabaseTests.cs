/*
 * Tests the flyer skin data read from CSV: item and group counts, draw chances per rank, key
 * groups, refusal of bad rows, ownership saved in PlayerPrefs and the choice of current flyer.
 * Each test starts from Play.Reset in the constructor.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlyerDatabaseTests
{
    public FlyerDatabaseTests()
    {
        Play.Reset();
    }

    [Fact]
    public void CsvFormsRankedGroupsWithDrawChancesAndKeyGroups()
    {
        Assert.Equal(15, DatabaseManager.GetItems<FlyerItem>().Count);
        var chances = FlyerDatabase.GetAllFlyerItemGroup().ToDictionary(g => g.rank, g => g.drawChance);
        Assert.Equal(new[] { 15, 25, 35, 45, 55 }, chances.Keys.OrderBy(r => r));
        // Ranks 15 to 55 draw with chances 50, 40, 5, 4 and 1, which add up to 100.
        Assert.Equal(new[] { 50, 40, 5, 4, 1 }, new[] { 15, 25, 35, 45, 55 }.Select(r => chances[r]));
        Assert.Equal(2, FlyerDatabase.GetFlyerItemGroupUsingKey("KEY_CLAW").memberCount);
        // The KEY_CLAW group has two members, and the KEY_LIKE group has a draw chance of 0.
        Assert.Equal(0, FlyerDatabase.GetFlyerItemGroupUsingKey("KEY_LIKE").drawChance);
        Assert.Equal("SSMRG-2", DatabaseManager.GetItems<FlyerItem>().Single(i => i.isOwnedOnDefault).name);
    }

    [Fact]
    public void RowMissingARequiredColumnIsRefusedWithAnError()
    {
        // The first row's description column is empty and the second row has five columns, one
        // short. Each is refused and logs one error, two in all.
        Assert.False(new FlyerItem().FeedData(new[] { "99", "NoDescription", "sprite", "", "15", "1" }));
        Assert.False(new FlyerItem().FeedData(new[] { "98", "NoCost", "sprite", "text", "15" }));
        Assert.Equal(2, Engine.log.Count(l => l.StartsWith("Error: FlyerItem:CreateItem - Get corrupted data")));
    }

    [Fact]
    public void GettingSkinsSavesOwnershipAndGroupCountsFollow()
    {
        FlyerItemGroup group = FlyerDatabase.GetFlyerItemGroupUsingRank(25);
        FlyerItem[] members = DatabaseManager.GetItems<FlyerItem>().Where(i => i.rank == 25).ToArray();
        members[0].GetThisSkin();
        Assert.Equal(1, PlayerPrefs.GetInt(FlyerItem.PREF_FLYERS_OWNSHIP + members[0].id));
        Assert.Equal(1, group.ownedCount);
        Assert.False(group.ownedAll);
        // Rank 25 has two members, so once the first is owned every random unowned draw must give
        // the second. Twenty draws check this.
        for (int i = 0; i < 20; i++)
            Assert.Same(members[1], group.GetRandomUnownedItem());

        members[1].GetThisSkin();
        Assert.Equal(2, group.ownedCount);
        Assert.True(group.ownedAll);
        // With both members owned the group is complete and no unowned item is left, giving null.
        Assert.Null(FlyerDatabase.GetRandomUnownedItemFromGroup(25));

        FlyerItem clawShip = DatabaseManager.GetItems<FlyerItem>().First(i => i.unlockKey == "KEY_CLAW");
        clawShip.GetThisSkin();
        // A key-group skin is saved under its unlock key plus id, not under PREF_FLYERS_OWNSHIP.
        Assert.Equal(1, PlayerPrefs.GetInt("KEY_CLAW" + clawShip.id));
        Assert.Equal(1, FlyerDatabase.GetFlyerItemGroupUsingKey("KEY_CLAW").ownedCount);
    }

    [Fact]
    public void CurrentFlyerIsTheDefaultShipUntilOneIsSetAndPreviewDoesNotSaveIt()
    {
        FlyerSkinManager.currentFlyerItem = null;
        // With no current item the name falls back to the ship owned by default.
        Assert.Equal("SSMRG-2", FlyerSkinManager.currentFlyerName);

        FlyerItem phoenix = FlyerDatabase.GetItem("Phoenix");
        // Passing true only previews the skin: the name stays the same and no in-use id is saved,
        // so it reads −1.
        FlyerSkinManager.SetCurrentFlyerSkin(phoenix, true);
        Assert.Equal("SSMRG-2", FlyerSkinManager.currentFlyerName);
        Assert.Equal(-1, FlyerItem.GetCurrentInUseFlyerID());

        FlyerSkinManager.SetCurrentFlyerSkin(phoenix);
        Assert.Same(phoenix, FlyerSkinManager.currentFlyerItem);
        Assert.Equal(phoenix.id, FlyerItem.GetCurrentInUseFlyerID());
        // One engine step after the skin is set should leave exactly one SpaceShip in the scene.
        Engine.Step();
        Assert.Single(Engine.Objects, o => o.GetComponent<SpaceShip>() != null);
    }
}
