/*
 * Tests the claw machine screen by driving it with Play commands (clicks, keys and waits) and
 * checking the game state each time. They cover opening the machine, the coin check and its
 * message box, and paid plays that spend 25 coins and catch a prize or miss by chance. They also
 * cover the free-play timer, which brings new prizes back and is kept across a restart through
 * saved PlayerPrefs. Each test starts its own game with Play.Start, some with a coin count, and
 * reads results through Play.Find, Play.Screen and Engine.log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ClawMachineTests
{
    /// <summary>
    /// The tests expect this label to read "Grab" once a play has been paid and "25G" when the
    /// machine is idle.
    /// </summary>
    static string ButtonLabel()
    {
        return Play.Find("ButtonLabel").GetComponent<UILabel>().text;
    }

    [Fact]
    public void OpeningSeesTheNewPrizes()
    {
        // Opening the machine should clear the new-prizes flag and its ClawMachineNew badge, and
        // leave the front page.
        Play.Start();
        Assert.NotNull(Play.Find("ClawMachineNew"));
        Play.Run("click Buttons ShowClawMachine");
        Assert.Equal(State.ClawGame, GameManager.curState);
        Assert.False(ClawRewardManager.hasNewPrizes);
        Assert.Null(Play.Find("ClawMachineNew"));
        Assert.Null(Play.Find("FrontPage"));
    }

    [Fact]
    public void WithoutCoinsTheMessageHoldsPressesUntilClosed()
    {
        // The game starts with 20 coins, below the 25 a play costs, so the first press only brings
        // up the message.
        Play.Start(20);
        Play.Run("click Buttons ShowClawMachine", "click ClawMachine ClawButtonPressed");
        Assert.Contains("MessageBox/Message: You need 25 coins to play!", Play.Screen());
        MoneyManager.AddCoins(10);
        // While the message is open the press is held back: 20 + 10 = 30 coins stay unspent.
        Play.Run("click ClawMachine ClawButtonPressed");
        Assert.Equal(30, MoneyManager.currentCoins);
        // After OK, the press goes through and pays: 30 − 25 = 5, and the label turns to "Grab".
        Play.Run("click MessageBox OnOkClick", "click ClawMachine ClawButtonPressed");
        Assert.Equal(5, MoneyManager.currentCoins);
        Assert.Equal("Grab", ButtonLabel());
    }

    [Fact]
    public void PlaysSpendCoinsAndTheClawCatchesPrizesByChance()
    {
        Play.Start(1000);
        Play.Run("click Buttons ShowClawMachine", "click ClawMachine ClawButtonPressed");
        Assert.Equal(975, MoneyManager.currentCoins);
        Assert.Contains("GameAnalytics: SpendCoins:ClawMachine = 25", Engine.log);
        Assert.Contains("GameAnalytics: ClawMachine:Play = 975", Engine.log);
        Assert.True(Play.Find("Hanger").GetComponent<Animation>().IsPlaying("hanger_hover"));
        // The first play puts the free time 900 s (15 minutes) ahead, compared to one decimal
        // place, and the screen counts down from 00:14:59.
        Assert.Equal(900f, ClawMachine.nextFreeTime - Time.time, 1);
        Assert.Contains("Timer: Prize Reset in: 00:14:59", Play.Screen());

        int gifts = 0, misses = 0;
        // Prizes come by chance, so rounds repeat until at least one catch and one miss have been
        // seen, capped at 20 rounds.
        for (int play = 0; play < 20 && (gifts == 0 || misses == 0); play++)
        {
            // Each round ends idle, so from the second round on a first press is needed to pay.
            if (play > 0)
                Play.Run("click ClawMachine ClawButtonPressed");
            int coins = MoneyManager.currentCoins;
            // The second press drops the claw. Escape during the drop must leave the machine open,
            // as the next line checks.
            Play.Run("click ClawMachine ClawButtonPressed", "key Escape", "wait 2.5");
            Assert.NotNull(Play.Find("Machine"));
            if (Play.Find("Gift(Clone)") != null)
            {
                gifts++;
                int owned = FlyerSkinManager.totalOwned;
                Play.Run("wait 3", "click Gift(Clone) OnClick");
                // A caught gift gives either 20 coins or one more owned skin.
                Assert.True(MoneyManager.currentCoins == coins + 20 || FlyerSkinManager.totalOwned == owned + 1);
            }
            else
            {
                misses++;
                Play.Run("wait 3");
            }
            Assert.True(Play.Find<ClawMachine>().isClawMachineIdle);
            Assert.Equal("25G", ButtonLabel());
        }
        Assert.True(gifts > 0 && misses > 0);
        // Escape on an idle machine closes it and returns to the front page.
        Play.Run("key Escape");
        Assert.Null(Play.Find("Machine"));
        Assert.Equal(State.Frontpage, GameManager.curState);
    }

    [Fact]
    public void FreeTimeGrowsAndItsResetBringsNewPrizes()
    {
        Play.Start(100);
        Play.Run("click Buttons ShowClawMachine", "click ClawMachine ClawButtonPressed", "click ClawMachine ClawButtonPressed", "wait 6");
        if (Play.Find("Gift(Clone)") != null)
            Play.Run("click Gift(Clone) OnClick");
        // Waiting 900 s after leaving passes the free time, which should set the new-prizes flag
        // and show the badge again.
        Play.Run("key Escape", "wait 900");
        Assert.Null(Play.Find("Machine"));
        Assert.True(ClawRewardManager.hasNewPrizes);
        Assert.NotNull(Play.Find("ClawMachineNew"));
        Play.Run("click Buttons ShowClawMachine", "click ClawMachine ClawButtonPressed");
        Assert.Equal(2, PlayerPrefs.GetInt("TOTAL_FREE_GAME"));
        // The next play counts a second free game and moves the wait out to 3600 s.
        Assert.Equal(3600f, ClawMachine.nextFreeTime - Time.time, 1);

        // A restart reads the saved time back: the wait left is the same, not the last run's
        // Time.time longer.
        string prefs = System.IO.Path.GetTempFileName();
        // After Play.Reset the timer should still show close to a full hour. "00:59:5" matches any
        // reading from 00:59:50 to 00:59:59.
        PlayerPrefs.Save(prefs);
        Play.Reset();
        PlayerPrefs.Load(prefs);
        Play.Load();
        Play.Run("click Buttons ShowClawMachine");
        Assert.Contains("Timer: Prize Reset in: 00:59:5", Play.Screen());
    }
}
