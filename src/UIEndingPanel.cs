/**
 *  User interface that shows the ending statistics
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityStandardAssets.Network;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene singleton reached through instance. Its ClientRpc methods are called on the server and run
/// on clients, so each client shows or hides the same ending pages.
/// </summary>
public class UIEndingPanel : NetworkBehaviour {

    /// <summary>
    /// Assigned in Awake. ToggleAppleBackButton returns early while it is still null.
    /// </summary>
    public static UIEndingPanel instance;

    public RectTransform playerListScoreTransform;
    public GameObject playerScoreSlotPrefab;
    public GameObject roundEndingPageGO;
    public GameObject finalEndingPageGO;


    public Image roundWinnerPlaneImage;
    public Image roundWinnerTeamColorImage;
    public Text roundWinnerScoreText;

    public Image finalWinnerPlaneImage;
    public Text finalWinnerNameText;

    public Button readyBtn;

    public GameObject appleBackBtn;

    /// <summary>
    /// Rebuilt by Show every time it runs and read by UpdateAllReadyInfo, which skips null or
    /// destroyed entries.
    /// </summary>
    public List<UIOnlinePlayerScoreSlot> playerScoreSlots = new List<UIOnlinePlayerScoreSlot>();

    public void Awake() {
	    instance = this;
    }

    public void Start() {
        GetComponent<RectTransform>().localPosition = Vector3.zero;

        ToggleAppleBackButton();
    }

    public static void ToggleAppleBackButton(bool isShown = true) {
        // Returns quietly when no panel has run Awake yet.
        if (instance == null) {
            return;
        }

        instance.appleBackBtn.SetActive(false);
    }

    public IEnumerator StopMSGameCoroutine() {
        // Counts down 3, 2, 1, updating the label once per second, then stops the match about
        // three seconds after the coroutine starts.
        int i = 3;

        while (i > 0) {
            GeneralLabel.SetInfo(StringHelper.Localize(StringHelper.Localize("One of players disconnected, game will be closed in {0}s.", i)), true);

            yield return new WaitForSeconds(1f);
            i--;
        }

        MasterServerMatch.instance.StopMatchGame();
    }

    // 快速游戏中断线
    public IEnumerator QuickGameLostServerCoroutine() {
        // Same three-second countdown as StopMSGameCoroutine, but ends by quitting the online
        // game.
        int i = 3;

        while (i > 0) {
            GeneralLabel.SetInfo(StringHelper.Localize(StringHelper.Localize("Host closed, game will be closed in {0}s", i)), true);

            yield return new WaitForSeconds(1f);
            i--;
        }

        OnlineGameManager.QuitGame();
    }

    /// <summary>
    /// 刷新玩家结算列表的layout
    /// </summary>
    void Update() {
        VerticalLayoutGroup vlg = playerListScoreTransform.GetComponent<VerticalLayoutGroup>();
        if (vlg) {
            // Flipping the alignment between even and odd frames changes the property every frame,
            // which keeps the layout group recomputing the slot positions.
            vlg.childAlignment = (Time.frameCount % 2 == 0 ? TextAnchor.UpperCenter : TextAnchor.UpperLeft);
        }
    }

    public void Show(MSOnlinePlane winnerPlayer) {
        // The button and panel are activated before the checks below, so they stay visible even
        // when Show returns early.
        readyBtn.gameObject.SetActive(true);
        gameObject.SetActive(true);

        var playerList = MSOnlinePlane.allPlanes;

        // Logs and returns when there are no planes or no winner, leaving the round page inactive.
        if (playerList == null || playerList.Count <= 0 || winnerPlayer == null) {
            Debug.LogError("UIEndingPanel:ShowEndingPanel - playerList is null or empty");
            return;
        }

        roundEndingPageGO.SetActive(true);

        roundWinnerPlaneImage.sprite = winnerPlayer.shipItemSprite;
        roundWinnerTeamColorImage.color = winnerPlayer.color;
        roundWinnerScoreText.text = StringHelper.Localize("Score: {0}", MSGameManager.gameScore.ToString());

        // 按团队颜色分组排列
        var teamColors = new List<Color>();
        var temp = new List<MSOnlinePlane>();

        // The winner's colour goes first so the winning team heads the list. For example, planes
        // coloured [blue, red, blue] with a red winner give teamColors [red, blue] and the order
        // [plane1, plane0, plane2].
        teamColors.Add(winnerPlayer.color);

        for (int i = 0; i < playerList.Count; i++) {
            // Colours are deduplicated by exact Color equality.
            if (!teamColors.Exists(x => x == playerList[i].color)) {
                teamColors.Add(playerList[i].color);
            }
        }

        // Groups planes by colour while keeping their original order inside each group.
        for (int i = 0; i < teamColors.Count; i++) {
            for (int j = 0; j < playerList.Count; j++) {
                if (playerList[j].color == teamColors[i]) {
                    temp.Add(playerList[j]);
                }
            }
        }

        // Old slots are dropped before the new ones are added, so repeated calls don't duplicate
        // rows.
        OnlinePlayerScoreList.instance.ClearPlayer();
        playerScoreSlots.Clear();

        for (int i = 0; i < temp.Count; i++) {
            GameObject playerScoreSlotGO = Instantiate(playerScoreSlotPrefab);
            UIOnlinePlayerScoreSlot playerScoreSlot = playerScoreSlotGO.GetComponent<UIOnlinePlayerScoreSlot>();

            playerScoreSlots.Add(playerScoreSlot);

            playerScoreSlot.UpdateSlot(temp[i]);


            // Only the locally owned plane's slot is bound to the ready button.
            if (temp[i].GetComponent<NetworkView>().isMine) {
                SetReadyBtn(playerScoreSlot);
            }

            OnlinePlayerScoreList.instance.AddPlayer(playerScoreSlotGO.transform);
        }
    }


    public void ShowMSEndingPanel() {
        Show(MSGameManager.lastWinner);
    }


    public void SetReadyBtn(UIOnlinePlayerScoreSlot slot) {
        // Clearing listeners first means only the most recently bound slot reacts to a click.
        readyBtn.onClick.RemoveAllListeners();
        readyBtn.onClick.AddListener(() => {
            slot.ClickReady();
        });
    }

    public void HideEndingPanel() {
        roundEndingPageGO.SetActive(false);
    }

    public void ShowFinalWinnerPage(MSOnlinePlane myInfo) {
        finalEndingPageGO.SetActive(true);

        finalWinnerNameText.text = myInfo.playerName;
        finalWinnerPlaneImage.sprite = myInfo.shipItemSprite;
    }

    public void HideFinalWinnerPage() {
        // Win rounds are reset before the final page closes, ready for a new series.
        OnlineGameController.ResetPlaneWinRounds();

        finalEndingPageGO.SetActive(false);
    }

    public void UpdateAllReadyInfo() {
        for (int i = 0; i < playerScoreSlots.Count; i++) {
            if (playerScoreSlots[i] != null) {
                playerScoreSlots[i].UpdateReadyBtnText();
            }
        }

        // The server starts the next round once every plane is ready.
        if (Network.isServer && MSGameManager.instance != null) {
            MSGameManager.instance.CheckRestartGame();
        }
    }

    public void LobbyManagerGoBack() {
        LobbyManager.s_Singleton.GoBackButton();
    }

    #region RPC
    [ClientRpc]
    public void RpcShowEndingPanel(int winnerNum) {
        int temp = 0;

        // Converts a plane number into its index in allPlanes by overwriting temp with i on a
        // match. For example, numbers [4, 7, 9] with winnerNum 7 give index 1.
        for (int i = 0; i < MSOnlinePlane.allPlanes.Count; i++) {
            temp = MSOnlinePlane.allPlanes[i].number;

            if (temp == winnerNum) {
                temp = i;
                break;
            }
        }

        Show(MSOnlinePlane.allPlanes[temp]);
    }

    [ClientRpc]
    public void RpcHideEndingPanel() {
        HideEndingPanel();
    }

    [ClientRpc]
    public void RpcShowRoundWinnerPanel(int roundWinnerNum) {
        // Same number-to-index lookup as RpcShowEndingPanel, but it opens the final winner page
        // instead.
        int temp = 0;

        for (int i = 0; i < MSOnlinePlane.allPlanes.Count; i++) {
            temp = MSOnlinePlane.allPlanes[i].number;

            if (temp == roundWinnerNum) {
                temp = i;
                break;
            }
        }

        ShowFinalWinnerPage(MSOnlinePlane.allPlanes[temp]);
    }

    [ClientRpc]
    public void RpcHideRoundWinnerPanel() {
        HideFinalWinnerPage();
    }
    #endregion
}
