/*
 * Checks how GameSave backs up a subclass's non-public fields to PlayerPrefs keys named after
 * those fields. The constructor seeds one key per field of Progress, with the list and dictionary
 * fields stored as JSON-like text, and each test reads the keys back through the subclass.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameSaveTests
{
    /// <summary>Plays a caller of GameSave: progress in non-public fields named after their backups.</summary>
    class Progress : GameSave
    {
        /// <summary>
        /// Each field starts empty (0, false, null, or an empty list for ships), and CheckCorrupted
        /// refills these from their backups.
        /// </summary>
        int coins;
        bool muted;
        string player;
        List<int> scores;
        List<string> ships = new List<string>();
        Dictionary<int, int> tickets;

        public Progress(int coins = 0, string player = "")
        {
            this.coins = coins;
            this.player = player;
        }

        public int Coins { get { return coins; } }
        public bool Muted { get { return muted; } }
        public string Player { get { return player; } }
        public List<int> Scores { get { return scores; } }
        public List<string> Ships { get { return ships; } }
        public Dictionary<int, int> Tickets { get { return tickets; } }
    }

    public GameSaveTests()
    {
        Play.Reset();
        PlayerPrefs.SetInt("coins", 40);
        PlayerPrefs.SetInt("muted", 1);
        PlayerPrefs.SetString("player", "Ann");
        PlayerPrefs.SetString("scores", "[3,5]");
        PlayerPrefs.SetString("ships", "[\"Heron\"]");
        PlayerPrefs.SetString("tickets", "{\"15\":2}");
    }

    [Fact]
    public void CheckCorruptedRestoresEachEmptyFieldFromItsBackup()
    {
        var save = new Progress();
        // The empty ships list also counts as missing, and muted is restored from the stored 1 to
        // true.
        save.CheckCorrupted();
        Assert.Equal(40, save.Coins);
        Assert.True(save.Muted);
        Assert.Equal("Ann", save.Player);
        Assert.Equal(new List<int> { 3, 5 }, save.Scores);
        Assert.Equal(new List<string> { "Heron" }, save.Ships);
        Assert.Equal(2, save.Tickets[15]);

        // Fields that already hold values, 7 coins and player Bo, are kept over their backups.
        var kept = new Progress(7, "Bo");
        kept.CheckCorrupted();
        Assert.Equal(7, kept.Coins);
        Assert.Equal("Bo", kept.Player);
    }

    [Fact]
    public void BackupsShowAsTextAndAreDeletedTogether()
    {
        var save = new Progress();
        Assert.Equal("[GameSaveTests+Progress: coins=40, muted=True, player=Ann, scores=[3, 5], ships=[Heron], tickets={15: 2}]", save.ToPlayerPrefsBackupString());
        PlayerPrefs.SetInt("other", 1);
        // Only the keys named after Progress's fields are removed; the unrelated "other" key
        // survives.
        save.DeleteAllPlayerPrefsBackups();
        Assert.False(PlayerPrefs.HasKey("coins"));
        Assert.False(PlayerPrefs.HasKey("tickets"));
        Assert.True(PlayerPrefs.HasKey("other"));
    }
}
