// The online parts of the NewMain scene: the network check, the search for a game and the host
// selection.
using UnityEngine;
using static Build;

public static partial class Scenes
{
    static void OnlineScreens(Transform ui)
    {
        Obj<NetworkChecker>("NetworkChecker");
        Label("Cancel", Obj<UICancelConnect>("CancelConnect", ui).transform, "Cancel");
        UIMultiplayerMenu menu = Obj<UIMultiplayerMenu>("MultiplayerMenu", ui);
        Label("OnlineGame", menu.transform, "Online Game");

        UIHostSelection hosts = Obj<UIHostSelection>("HostSelection", ui);
        Label("Title", hosts.transform, "Rooms");
        hosts.scrollView = Obj<UIScrollView>("ScrollView", hosts.transform);
        hosts.gridHolderGO = Obj<UIGrid>("Grid", hosts.scrollView.transform).gameObject;
        UIHostSelectionSlot slot = Obj<UIHostSelectionSlot>("HostSlot");
        slot.roomLabel = Label("Room", slot.transform);
        slot.numPlayersLabel = Label("Players", slot.transform);
        slot.pingLabel = Label("Ping", slot.transform);
        hosts.hostInfoSlotPrefab = Prefab(slot.gameObject);
    }
}
