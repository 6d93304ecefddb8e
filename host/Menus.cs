// The screens of the NewMain scene outside the game: top bar, front page, flyer shop, claw
// machine, dialogs and event buttons.
using UnityEngine;
using static Build;

public static partial class Scenes
{
    static void Top(Transform ui)
    {
        UITop top = Obj<UITop>("Top", ui);
        top.coinsLabel = Label("Coins", top.transform);
        top.backButtonGO = Label("Back", top.transform, "Back").gameObject;
        top.backButtonGO.SetActive(false);
    }

    static Transform Frontpage(Transform ui)
    {
        UIFrontpage frontpage = Obj<UIFrontpage>("FrontPage", ui);
        frontpage.defaultPageGO = frontpage.gameObject;
        UIFrontpageButtons buttons = Obj<UIFrontpageButtons>("Buttons", frontpage.transform);
        buttons.settingsNewGO = Label("SettingsNew", buttons.transform, "New").gameObject;
        buttons.worldsNewGO = Label("WorldsNew", buttons.transform, "New").gameObject;
        buttons.shopNewGO = Label("ShopNew", buttons.transform, "New").gameObject;
        buttons.clawMachineGO = Label("ClawMachineNew", buttons.transform, "New").gameObject;
        UILeaderboard leaderboard = Obj<UILeaderboard>("Leaderboard", frontpage.transform);
        leaderboard.signInHintGO = Label("SignIn", leaderboard.transform, "Sign in to see the leaderboard").gameObject;
        leaderboard.rows = new UIScoreRow[3];
        for (int i = 0; i < leaderboard.rows.Length; i++)
        {
            UIScoreRow row = leaderboard.rows[i] = Obj<UIScoreRow>("Row" + (i + 1), leaderboard.transform);
            row.scorerRank = Label("Rank", row.transform);
            row.scorerName = Label("Name", row.transform);
            row.scorerScore = Label("Score", row.transform);
        }
        return frontpage.transform;
    }

    static void Shops(Transform ui)
    {
        UIShopsController controller = Obj<UIShopsController>("Shops", ui);
        UIFlyerShop shop = Obj<UIFlyerShop>("FlyerShop", controller.transform);
        shop.shopType = ShopType.FlyerShop;
        controller.shops = new UIShop[] { shop };
        Set(shop, "pageGridHodlerGO", Obj("Pages", shop.transform));
        Set(shop, "pagePrefab", FlyerShopPage());
        Set(shop, "slotPrefab", FlyerShopSlot("FlyerShopSlot"));
        Set(shop, "slotPrefabBig", FlyerShopSlot("FlyerShopSlotBig"));
        Set(shop, "itemNameLabel", Label("ItemName", shop.transform));
        Set(shop, "descriptLabel", Label("Description", shop.transform));
        UISprite redeem = Sprite("RedeemButton", shop.transform, "button");
        Set(shop, "_redeemButtonSprite", redeem);
        Set(shop, "_redeemButtonLabel", Label("RedeemLabel", redeem.transform));
        Set(shop, "_redeemBonusGO", Label("RedeemBonus", shop.transform, "Bonus").gameObject);
    }

    static GameObject FlyerShopPage()
    {
        UIFlyerShopPage page = Obj<UIFlyerShopPage>("FlyerShopPage");
        page.titleLable = Label("Title", page.transform);
        page.infoLable = Label("Info", page.transform);
        page._tokenIconGO = Sprite("TicketIcon", page.transform, "ticket").gameObject;
        page.keyLable = Label("Tickets", page.transform);
        Set(page, "_ticketTexture", Obj<UITexture>("Ticket", page.transform));
        page.slotGridHolderGO = Obj("Slots", page.transform);
        return Prefab(page.gameObject);
    }

    static GameObject FlyerShopSlot(string name)
    {
        UIFlyerShopSlot slot = Obj<UIFlyerShopSlot>(name);
        Set(slot, "_iconSR", Obj<SpriteRenderer>("Icon", slot.transform));
        Set(slot, "_chestSprite", Sprite("Chest", slot.transform, "chest"));
        GameObject select = Obj("Select", slot.transform);
        Sprite("Frame", select.transform, "selected");
        Set(slot, "_selectGO", select);
        return Prefab(slot.gameObject);
    }

    /// <summary>The claw machine, with its clips: the grab clip's end calls ClawRewardManager.OnGrabEnd.</summary>
    static void ClawMachine(Transform ui)
    {
        ClawMachine claw = Obj<ClawMachine>("ClawMachine", ui);
        claw.machine = Obj("Machine", claw.transform);
        Label("Title", claw.machine.transform, "Claw Machine");
        claw.timer = Label("Timer", claw.machine.transform);
        claw.hover = Obj<Animation>("Hanger", claw.machine.transform);
        claw.hover.transform.localPosition = new Vector3(15, 33, 0);
        claw.hover.AddClip("hanger_hover", 2f).wrapMode = WrapMode.Loop;
        claw.grab = Obj<Animation>("Claw", claw.hover.transform);
        claw.grab.AddClip("grab", 1.5f, "OnGrabEnd");
        ClawRewardManager rewards = claw.grab.gameObject.AddComponent<ClawRewardManager>();
        rewards.dropPoint = Obj("DropPoint", claw.machine.transform).transform;
        rewards.dropPoint.localPosition = new Vector3(-12, 20, 0);
        UILabel giftLabel = Label("Gift", null, "Gift");
        giftLabel.gameObject.AddComponent<GiftPickUp>();
        rewards.giftPrefab = Prefab(giftLabel.gameObject);
        claw.lightAnims = Obj<Animation>("Lights", claw.machine.transform);
        foreach (string clip in new[] { "CMachineLightsIdle", "CMachineLightsProcessing", "CMachineLightsWinNormal" })
            claw.lightAnims.AddClip(clip, 1f).wrapMode = WrapMode.Loop;
        claw.lightAnims.AddClip("CMachineLightsLose", 1f);
        claw.button = Obj<Animation>("Button", claw.machine.transform);
        claw.button.AddClip("CMachineButtonReady", 1f).wrapMode = WrapMode.Loop;
        claw.button.AddClip("CMachineButtonPressed", 0.3f);
        Set(claw, "_buttonLabel", Label("ButtonLabel", claw.button.transform));
    }

    static void Dialogs(Transform ui)
    {
        UIMessageBox box = Obj<UIMessageBox>("MessageBox", ui);
        box.messageLabel = Label("Message", box.transform);
        box.okLabel = Label("OK", box.transform);
        box.cancelButtonGO = Obj("Cancel", box.transform);
        box.cancelLabel = Label("CancelLabel", box.cancelButtonGO.transform);
        UINoticeBoard notice = Obj<UINoticeBoard>("NoticeBoard", ui);
        notice.textLabel = Label("Text", notice.transform);
        notice.buttonLabel = Label("Button", notice.transform);
        UISettings settings = Obj<UISettings>("Settings", ui);
        Label("Title", settings.transform, "Settings");
        GameObject languages = Obj("Languages", settings.transform);
        languages.AddComponent<UIPopupList>();
        languages.AddComponent<LanguagePopupHack>().Source = languages.AddComponent<I2.Loc.LanguageSource>();
        UIExpansions expansions = Obj<UIExpansions>("Expansions", ui);
        for (World world = World.Original; world < World._LastDoNotUse; world++)
        {
            UIWorldInfo info = Obj<UIWorldInfo>(world.ToString(), expansions.transform);
            info.world = world;
            Label("Name", info.transform, world.ToString());
        }
    }

    static void EventButtons(Transform ui)
    {
        UIEventButtons eventButtons = Obj<UIEventButtons>("EventButtons", ui);
        Set(eventButtons, "_activeEventButton", Obj<UIActiveEventButton>("ActiveEventButton", eventButtons.transform));
        var handlers = new EventDelegate.Callback[] { eventButtons.OnBuyChestClick, eventButtons.OnWatchVideoClick, eventButtons.OnNewbiePackClick, eventButtons.OnFreeCoinsClick };
        var buttons = new EventButton[handlers.Length];
        for (int i = 0; i < handlers.Length; i++)
        {
            var type = (EventManager.EventType)i;
            buttons[i] = Obj<EventButton>(type + "Button", eventButtons.transform);
            buttons[i].eventType = type;
            EventDelegate.Add(buttons[i].gameObject.AddComponent<UIButton>().onClick, handlers[i]);
            Label("Label", buttons[i].transform, type.ToString());
        }
        Set(eventButtons, "_eventButtons", buttons);
    }
}
