/*
 * Lists online rooms from the master server. Showing the panel, which is tied to the multiplayer
 * menu's online-game event, starts a coroutine. It requests hosts of one game type, polls for up
 * to five seconds, and adds one slot per open host to the grid. A Cancel button on the notice
 * board stops polling, and the legacy connect messages either enter the gaming state or show a
 * failure notice.
 */
using UnityEngine;
using System.Collections;

public class UIHostSelection : UIBase {
    /// <summary>
    /// Only hosts registered under this game type are returned by the request.
    /// </summary>
    private const string SERVER_TYPE_NAME = "NoHumanityQuickMatch";

    public static UnityEngine.Events.UnityAction backClickEvent;

    public UIScrollView scrollView;
    public GameObject gridHolderGO;
    
    public GameObject hostInfoSlotPrefab;
    
    /// <summary>
    /// Kept so StopPollHostList can stop the running instance.
    /// </summary>
    IEnumerator pollHostCoroutine;

    #region Gameflow
    private void Awake() {
        transform.localPosition = Vector3.zero;
        Hide();

        UIMultiplayerMenu.onlineGameClickEvent += Show;
    }

    private void OnDestroy() {
        UIMultiplayerMenu.onlineGameClickEvent -= Show;
    }

    private void OnConnectedToServer() {
        UINoticeBoard.Hide();
        Hide();
        UIMainMenu.HideMenus();
        GameManager.SetState(State.Gaming);
    }
    private void OnFailedToConnect(NetworkConnectionError error) {
        UINoticeBoard.Show("Failed connecting to selected host. Try refresh list and reconnect.", null, "OK");
    }
    #endregion

    #region Host list
    private void PollHostList() {
        pollHostCoroutine = PollHostCoroutine();
        StartCoroutine(pollHostCoroutine);
    }

    private void StopPollHostList(){
        if(pollHostCoroutine != null){
            StopCoroutine(pollHostCoroutine);
        }
    }
    
    public IEnumerator PollHostCoroutine() {
        // Cancel calls StopPollHostList, which ends this coroutine mid-poll.
        UINoticeBoard.Show("Connecting...", StopPollHostList, "Cancel");
        
        TransformHelper.DestroyChildren(gridHolderGO.transform);

        MasterServer.RequestHostList(SERVER_TYPE_NAME);
        var hostList = MasterServer.PollHostList();

        // Uses unscaled time so the five-second timeout still runs when timeScale is zero. It
        // polls once per frame until hosts arrive or the time runs out.
        var timeoutTime = Time.unscaledTime + 5;
        var secondLeft = 5f;

        while (hostList.Length == 0 && ((secondLeft = timeoutTime - Time.unscaledTime) > 0)) {
            yield return null;
            hostList = MasterServer.PollHostList();
        }

        if (hostList.Length > 0) {
            for (int i = 0; i < hostList.Length; i++) {
                // Hosts whose comment reads "Close" get no slot.
                if (hostList[i].comment == "Close") {
                    continue;
                }

                var newSlot = NGUITools.AddChild(gridHolderGO, hostInfoSlotPrefab);
                var newHost = newSlot.GetComponent<UIHostSelectionSlot>();

                newHost.SetData(hostList[i]);
            }
        }

        if (gridHolderGO.transform.childCount < 1) {
            UIMiddleText.Set("No room is avaliable.");
        } else {
            UIMiddleText.DoHide();
        }

        // Clears the cached list so the next request fetches fresh results.
        MasterServer.ClearHostList();
        UINoticeBoard.Hide();

        // Repositions the grid and resets the scroll view so new slots line up from the top.
        gridHolderGO.GetComponent<UIGrid>().repositionNow = true;
        scrollView.ResetPosition();
    }
    #endregion

    #region Button
    protected override void ToggleUI(bool isShown) {
        base.ToggleUI(isShown);

        if (isShown) {
            // Showing the panel always triggers a fresh poll.
            PollHostList();
        }else{
            UIMiddleText.DoHide();
        }
    }

    public override void OnBackClick() {
        Hide();

        if (backClickEvent != null) {
            backClickEvent.Invoke();
        }
    }

    public void OnQuickGameClick() {
        Hide();
        UIMainMenu.DoStartGameClick();
    }

    public void OnRefreshClick() {
        PollHostList();
    }
    #endregion
}
