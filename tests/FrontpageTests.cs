/*
 * Checks the front page, starting from a fresh game in each test: the double-Escape quit, the
 * buttons that switch screens and game state, the remove-ads purchase, the shop marker and the
 * event buttons.
 */
using System.Linq;
using Billing;
using UnityEngine;
using Xunit;

public class FrontpageTests
{
    public FrontpageTests()
    {
        Play.Start();
    }

    [Fact]
    public void EscapeToastsThenASecondOneWithinThreeSecondsQuits()
    {
        Play.Run("key Escape");
        Assert.Contains("Toast: press again to quit", Play.Screen());
        // After four seconds the first press has lapsed, so this press only shows the toast again.
        // The next press, two seconds later, falls inside the three-second window and quits.
        Play.Run("wait 4", "key Escape");
        Assert.False(Engine.quitRequested);
        Play.Run("wait 2", "key Escape");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void ButtonsOpenTheirScreens()
    {
        Play.Run("click Buttons ShowSettings");
        Assert.NotNull(Play.Find("Settings"));
        Play.Run("click Buttons ShowExpansion");
        Assert.NotNull(Play.Find("Original"));
        Assert.Null(Play.Find("Space"));
        Play.Run("click Buttons ShopFlyerShop");
        Assert.Equal(State.Shop, GameManager.curState);
        Assert.Null(Play.Find("FrontPage"));
        // Escape closes the shop before the claw machine button is clicked.
        Play.Run("key Escape", "click Buttons ShowClawMachine");
        Assert.Equal(State.ClawGame, GameManager.curState);
        Assert.NotNull(Play.Find("Machine"));
    }

    [Fact]
    public void RemoveAdsIsNotGrantedUnpaidAndThePlayerIsTold()
    {
        Play.Run("click Buttons PurchaseRemoveAds");
        Assert.Contains("MessageBox/Message: The purchase was not completed.", Play.Screen());
        Assert.False(PlayerPrefs.HasKey("AdsRemoved"));

        Store.Pay("remove_ads");
        // OK dismisses the failure message. With remove_ads now paid, the retry stores AdsRemoved
        // as 1.
        Play.Run("click MessageBox OnOkClick", "click Buttons PurchaseRemoveAds");
        Assert.Equal(1, PlayerPrefs.GetInt("AdsRemoved"));
    }

    [Fact]
    public void ShopMarkerShowsBackOnTheMenuWhenAGameEarnedATicket()
    {
        Assert.Null(Play.Find("ShopNew"));
        Play.Run("click MainMenu OnStartGameClick", "wait 0.1");
        // Invulnerability covers the whole 16-second wait, so the run lasts long enough to earn
        // the ticket that the ShopNew marker reports.
        OnlineGameManager.myPlane.SetInvulnerable(16f);
        Play.Run("wait 16");
        OnlineGameManager.QuitGame();
        Play.Run("wait 0.1");
        Assert.NotNull(Play.Find("ShopNew"));
    }

    [Fact]
    public void EventButtonsShowOneAtATimeAndSetTheirEvent()
    {
        UIEventButtons.Show(EventManager.EventType.FreeCoins);
        Assert.Equal(new[] { "FreeCoinsButton" }, Engine.Objects.Where(o => o.GetComponent<EventButton>() != null && o.activeInHierarchy).Select(o => o.name));
        // The shown button is expected to sit under ActiveEventButton, whose click sets the
        // current event type.
        Assert.Equal("ActiveEventButton", Play.Find("FreeCoinsButton").transform.parent.name);
        Play.Find<UIActiveEventButton>().ClickActiveEventButton();
        Assert.Equal(EventManager.EventType.FreeCoins, EventManager.curEventType);

        UIEventButtons.HideAll();
        Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<EventButton>() != null && o.activeInHierarchy);
        Play.Find<UIEventButtons>().OnNewbiePackClick();
        Assert.Equal(EventManager.EventType.BuyNewbiePack, EventManager.curEventType);
    }
}
