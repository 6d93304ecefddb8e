// The master-server match of another version of the game, kept in the NewMain scene: its timer,
// its ending panel (uGUI), the lobby's player list, and the match's game manager, which a server
// instantiates over the network.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Network;
using static Build;

public static partial class Scenes
{
    static Text Text(string name, Transform parent, string text = "")
    {
        Text label = Obj<Text>(name, parent);
        label.text = text;
        return label;
    }

    static void MatchScreens(Transform ui, GameObject enemySpawner)
    {
        Network<MSGameManager>("MSGameManager").enemySpawnerPrefab = enemySpawner;
        Obj<LobbyManager>("LobbyManager");
        Obj<LobbyPlayerList>("LobbyPlayerList");
        MasterServerMatch match = Obj<MasterServerMatch>("MasterServerMatch");
        match.msTimer = Obj<MSTimer>("Timer", ui);
        match.msTimer.timer = match.msTimer.gameObject.AddComponent<Text>();
        match.msTimer.gameObject.SetActive(false);

        var panelGO = new GameObject("EndingPanel", typeof(RectTransform));
        panelGO.transform.SetParent(ui, false);
        UIEndingPanel panel = match.myEndingPanel = panelGO.AddComponent<UIEndingPanel>();
        var list = new GameObject("PlayerList", typeof(RectTransform), typeof(VerticalLayoutGroup), typeof(OnlinePlayerScoreList));
        list.transform.SetParent(panelGO.transform, false);
        panel.playerListScoreTransform = (RectTransform)list.transform;
        panel.roundEndingPageGO = Obj("RoundPage", panelGO.transform);
        panel.roundWinnerPlaneImage = Obj<Image>("WinnerPlane", panel.roundEndingPageGO.transform);
        panel.roundWinnerTeamColorImage = Obj<Image>("WinnerTeam", panel.roundEndingPageGO.transform);
        panel.roundWinnerScoreText = Text("WinnerScore", panel.roundEndingPageGO.transform);
        panel.roundEndingPageGO.SetActive(false);
        panel.finalEndingPageGO = Obj("FinalPage", panelGO.transform);
        panel.finalWinnerPlaneImage = Obj<Image>("FinalPlane", panel.finalEndingPageGO.transform);
        panel.finalWinnerNameText = Text("FinalName", panel.finalEndingPageGO.transform);
        panel.finalEndingPageGO.SetActive(false);
        panel.readyBtn = Obj<Button>("Ready", panelGO.transform);
        Text("Label", panel.readyBtn.transform, "Ready");
        panel.readyBtn.gameObject.SetActive(false);
        panel.appleBackBtn = Obj("AppleBack", panelGO.transform);

        UIOnlinePlayerScoreSlot slot = Obj<UIOnlinePlayerScoreSlot>("ScoreSlot");
        slot.nameText = Text("Name", slot.transform);
        slot.scoreText = Text("Score", slot.transform);
        slot.winsText = Text("Wins", slot.transform);
        slot.readyText = Text("Ready", slot.transform);
        slot.colorImage = Obj<Image>("Color", slot.transform);
        panel.playerScoreSlotPrefab = Prefab(slot.gameObject);
    }
}
