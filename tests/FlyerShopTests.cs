/*
 * Drives the flyer shop through scripted clicks and checks its page order, slots, redeem and
 * purchase paths, and the cost label. xUnit builds a fresh instance per test, so the constructor
 * restarts the game, gives one token of kind 25 and opens the shop, which lands on page 15, before
 * every test. Billing answers unpaid until Store.Pay names a product, so the purchase tests can
 * see both outcomes.
 */
using System.Linq;
using Billing;
using Prime31;
using UnityEngine;
using Xunit;

public class FlyerShopTests
{
    public FlyerShopTests()
    {
        Play.Start();
        // The redeem test expects this single token to be spent: the amount reads 0 afterwards and
        // the screen shows "Tickets: x0".
        TokenManager.GetTokenItem(25).AddToken(1);
        Play.Run("click Buttons ShopFlyerShop");
    }

    static string PageName()
    {
        return Engine.Objects.Single(o => o.GetComponent<UIFlyerShopPage>() != null && o.activeInHierarchy).name;
    }

    [Fact]
    public void PagesRunFromTheKeysThroughTheRanksToTheClawPageWithTheBonusOnTheLastRank()
    {
        Assert.Contains("FlyerShopPage(Clone)15/Title: Survive", Play.Screen());
        Assert.Contains("FlyerShopPage(Clone)15/Info: 15 seconds", Play.Screen());
        // Two Pre clicks from page 15 reach KEY_LIKE, the first page, so the loop below walks the
        // list from its start.
        Play.Run("click FlyerShop PreButtonOnClick", "click FlyerShop PreButtonOnClick");
        var pages = new System.Collections.Generic.List<string> { PageName() };
        for (int i = 0; i < 8; i++)
        {
            Play.Run("click FlyerShop NextButtonOnClick");
            // A name is recorded only when the page changes, so the eighth click, one past
            // KEY_CLAW, adds nothing while the shop stays on its last page. The bonus mark is read
            // from the page just reached.
            if (PageName() != pages.Last())
                pages.Add(PageName() + (Play.Find("RedeemBonus") != null ? " Bonus" : ""));
        }
        Assert.Equal(new[] { "KEY_LIKE", "KEY_RATE", "15", "25", "35", "45", "55 Bonus", "KEY_CLAW" }, pages.Select(p => p.Replace("FlyerShopPage(Clone)", "")));
    }

    [Fact]
    public void TheShipShownOnDefaultOpensItsPageWhateverTheRowOrder()
    {
        var items = DatabaseManager.GetItems<FlyerItem>();
        var keyRows = items.Where(i => i.unlockKey == "KEY_LIKE" || i.unlockKey == "KEY_RATE").ToList();
        // Moving the KEY_LIKE and KEY_RATE rows to the end of the shared item list checks that the
        // shop still opens on page 15 when those rows no longer come first.
        items.RemoveAll(keyRows.Contains);
        items.AddRange(keyRows);
        try
        {
            Play.Start();
            Play.Run("click Buttons ShopFlyerShop");
            Assert.Equal("FlyerShopPage(Clone)15", PageName());
        }
        finally
        {
            // The finally block runs even when the assertion fails, so the key rows always go back
            // to the head of the list that the other tests read.
            items.RemoveAll(keyRows.Contains);
            items.InsertRange(0, keyRows);
        }
    }

    [Fact]
    public void RedeemingWithATicketGrantsTheShipAndSpendsTheTicket()
    {
        Play.Run("click FlyerShop NextButtonOnClick");
        Assert.Contains("Tickets: x1", Play.Screen());
        Play.Run("click FlyerShopSlot(Clone)#1 OnClick", "click FlyerShop OnRedeemButtonClick");
        FlyerItem heron = FlyerDatabase.GetItem("Heron");
        Assert.True(heron.hasOwned);
        Assert.Equal(0, TokenManager.GetTokenAmount(25));
        Assert.Same(heron, FlyerSkinManager.currentFlyerItem);
        Assert.Equal(heron.id, FlyerItem.GetCurrentInUseFlyerID());
        Assert.Contains("ACHIEVEMENT_ID_UNLOCKED_SPACESHIPS_01", PlayGameServices.unlockedAchievements);
        Assert.Contains("GameAnalytics: RedeemFlyerSkin:Heron", Engine.log);
        Assert.Contains("Tickets: x0", Play.Screen());
    }

    [Fact]
    public void WithoutATicketTheButtonShowsThePriceAndBillingAnswersUnpaid()
    {
        Play.Run("click FlyerShopSlot(Clone)#2 OnClick");
        Assert.Contains("RedeemLabel: $0.99", Play.Screen());
        Play.Run("click FlyerShop OnRedeemButtonClick");
        Assert.Contains("The purchase was not completed.", Play.Screen());
        Assert.Equal(0, TokenManager.GetTokenAmount(15));
        Assert.False(FlyerDatabase.GetItem("Sparrow").hasOwned);

        // Store.Pay makes the next billing answer for ticket15 a paid one. The retry after
        // dismissing the message then credits one token of kind 15.
        Store.Pay("ticket15");
        Play.Run("click MessageBox OnOkClick", "click FlyerShop OnRedeemButtonClick");
        Assert.Equal(1, TokenManager.GetTokenAmount(15));
    }

    [Fact]
    public void LikePageUnlocksItsShipAndClawPageOpensTheClawMachine()
    {
        Play.Run("click FlyerShop PreButtonOnClick", "click FlyerShop PreButtonOnClick", "click FlyerShopSlotBig(Clone) OnClick");
        Assert.True(FlyerDatabase.GetItem("Big Thumb").hasOwned);
        Assert.Contains("Application.OpenURL: https://example.com/like", Engine.log);

        // Seven Next clicks from KEY_LIKE pass KEY_RATE and the five rank pages and reach
        // KEY_CLAW, matching the order asserted in the first test.
        for (int i = 0; i < 7; i++)
            Play.Run("click FlyerShop NextButtonOnClick");
        Play.Run("click FlyerShopSlot(Clone) OnClick", "click FlyerShop OnRedeemButtonClick");
        Assert.Equal(State.ClawGame, GameManager.curState);
        Assert.Null(Play.Find("Shops"));
    }

    [Fact]
    public void ClosingTheShopRestoresTheEquippedShip()
    {
        Play.Run("click FlyerShopSlot(Clone)#3 OnClick");
        Assert.Contains("ItemName: Locked", Play.Screen());
        Play.Run("click Shops HideCurrentShop");
        Assert.Equal(State.Frontpage, GameManager.curState);
        // After slot 3 is selected, hiding the shop returns to the front page with SSMRG-2 still
        // equipped. Exactly one SpaceShip object remains, named after it.
        Assert.Equal("SSMRG-2", FlyerSkinManager.currentFlyerName);
        Assert.Equal("SSMRG-2(Clone)", Engine.Objects.Single(o => o.GetComponent<SpaceShip>() != null).name);
    }

    [Fact]
    public void CostLabelShowsThePriceWithItsIconAndRedWhileShort()
    {
        UICostLabel cost = null;
        Engine.Build(() =>
        {
            cost = new GameObject("Cost").AddComponent<UICostLabel>();
            Build.Set(cost, "_iconSprite", new GameObject("Icon").AddComponent<UISprite>());
        });
        // The field is read through typeof(UIIconLabel), the type that declares it. Reflection on
        // a derived type does not return private fields of a base class.
        UISprite icon = (UISprite)typeof(UIIconLabel).GetField("_iconSprite", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cost);
        UILabel label = cost.GetComponent<UILabel>();
        cost.Set(new CurrencyItem(ItemType.Coin, 25));
        Assert.Equal(("25", "coin", Color.red), (label.text, icon.spriteName, label.color));
        // The 25-coin price is expected to turn white after 30 coins are added, without another
        // Set call.
        MoneyManager.AddCoins(30);
        Assert.Equal(Color.white, label.color);
        cost.Set(new GemItem(3));
        Assert.Equal(("3", "diamond", Color.red), (label.text, icon.spriteName, label.color));
        cost.Set(TokenManager.GetTokenItem(15).shopData);
        Assert.Equal(("$0.99", false, Color.white), (label.text, icon.enabled, label.color));
    }
}
