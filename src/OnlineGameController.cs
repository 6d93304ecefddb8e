/*
 * Runs rounds of an online match over Unity's legacy NetworkView RPCs, with the server driving
 * start, end and restart. Each server frame, CheckAndEndGame records the surviving plane and calls
 * EndGame once all players are dead. EndGame tears down the enemy spawner and runs
 * ServerEndGameCoroutine, which in multiplayer rounds counts down and calls RestartGame, looping
 * back into StartGame. Shared state lives in statics and a static _instance, so the static methods
 * need Awake to have run first. Most RPC methods act locally and then relay once to the other
 * peers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityStandardAssets.Network;

public class OnlineGameController : MonoBehaviour
{
    /// <summary>
    /// Raised whenever isSingleGame is decided: by a client in Start and by the server in each
    /// StartGame.
    /// </summary>
    public static event UnityAction decidedIsSingleGameEvent;
    /// <summary>
    /// Starts true; a client sets it false in Start, and StartGame recomputes it from the plane
    /// count.
    /// </summary>
    public static bool isSingleGame = true;

    public GameObject enemySpawnerPrefab;
    GameObject _enemySpawnerGO;
    NetworkView _myNV;
    int _numPlayersThisRound;
    /// <summary>
    /// Set by the first StartGame, so ship and world are broadcast only for the first round and
    /// restarts keep them.
    /// </summary>
    bool _isWorldSetted;
    /// <summary>
    /// Backing field for lastWinningPlane; its getter prefers any plane still in Gaming state.
    /// </summary>
    static MSOnlinePlane _lastWinningPlane;

    [SerializeField]
    bool _debugMode;
    /// <summary>
    /// Keeps EndGame to one call per round; EndGame sets it and StartGame clears it.
    /// </summary>
    public static bool isGameEnded;

    public static int serverShipItemId;
    public static int serverWorldIndex;

    static OnlineGameController _instance;

    void Awake()
    {
        // The most recent Awake sets the instance that every static method uses.
        _instance = this;
        _myNV = GetComponent<NetworkView>();
    }

    void Start()
    {
        // A view this peer doesn't own means it is a client in the server's game, so the game is
        // never single here.
        if (!_myNV.isMine)
        {
            isSingleGame = false;
            OnDecidedIsSingleGame();
        }
    }

    void Update()
    {
        if (Network.isServer)
        {
            CheckAndEndGame();
        }
    }

    public void CheckAndEndGame()
    {
        // With no planes registered, neither the winner tracking nor the end check runs.
        if (MSOnlinePlane.allPlanes.Count < 1)
        {
            return;
        }
        // The plane seen alive last wins the round once every plane is dead.
        MSOnlinePlane alivePlane = lastWinningPlane;
        // Reading the property and writing it back copies the plane that is still Gaming into the
        // stored field. Once the round ends, the stored value is no longer overwritten.
        if (!isGameEnded)
        {
            lastWinningPlane = alivePlane;
        }
        if (OnlineGameManager.isAllPlayersDead && !isGameEnded)
        {
            EndGame();
        }
    }

    private static void OnDecidedIsSingleGame()
    {
        if (decidedIsSingleGameEvent != null)
        {
            decidedIsSingleGameEvent();
        }
    }

    public static void StartGame()
    {
        if (_instance._debugMode)
        {
            Debug.Log("OnlineGameController:StartGame()");
        }

        // Runs first, so music, the object generator and the game state are reset on every peer
        // before the planes are reset.
        _instance.RPCPrepareRestartLanGame();

        // Win counts carry over between rounds and are cleared only after a new player has joined.
        if (OnlineGameManager.hasNewPlayer)
        {
            ResetPlaneWinRounds();
            OnlineGameManager.hasNewPlayer = false;
        }

        // Only the server reads its own ship and world and broadcasts them; a client just marks
        // the world as set.
        if (!_instance._isWorldSetted)
        {
            if (Network.isServer)
            {
                serverShipItemId = FlyerSkinManager.currentFlyerItem.id;
                serverWorldIndex = ExpansionManager.curActiveWorldIndex;
                _instance.RPCSetGameWorld(serverShipItemId, serverWorldIndex);
            }
            _instance._isWorldSetted = true;
        }

        foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes)
        {
            plane.RPCResetOnlinePlane();
        }

        // Example: one plane gives a single game, while two or more give a multiplayer round.
        isSingleGame = MSOnlinePlane.allPlanes.Count <= 1;
        OnDecidedIsSingleGame();
        // RPCMode.All makes the server record the count as well.
        _instance._myNV.RPC("RPCSetPlayerCount", RPCMode.All, new object[] { MSOnlinePlane.allPlanes.Count });

        if (isSingleGame)
        {
            UIEmotions.Hide();
            if (OnlineGameManager.myPlane != null)
            {
                ObjectsGenerator.SetBulletTarget(OnlineGameManager.myPlane.transform);
            }
            ToggleTimer.Toggle(true);

            GameManager.StartSingleGame();
        }
        else
        {
            _instance.RPCToggleEmotion(true);
            // The spawner exists only in multiplayer rounds; EndGame destroys it and clears the
            // field.
            _instance._enemySpawnerGO = Network.Instantiate(_instance.enemySpawnerPrefab, Vector3.zero, Quaternion.identity, 0) as GameObject;
            GameManager.StartMultiGame();
        }

        TokenManager.Reset();

        isGameEnded = false;
    }

    /*
     * [Server] LAN 게임 종료전 처리
     * 서버가 클라이언트에게 RPC 함수 호출
     */
    public static void EndGame()
    {
        if (_instance._debugMode)
        {
            Debug.Log("OnlineGameController:EndGame()");
        }
        // This is set before teardown, so CheckAndEndGame in later frames won't call EndGame again
        // while the coroutine waits.
        isGameEnded = true;

        if (_instance._enemySpawnerGO != null)
        {
            _instance._enemySpawnerGO.GetComponent<MSOnlineEnemySpawner>().DestroyWeaponLoot();
            Network.Destroy(_instance._enemySpawnerGO);
            _instance._enemySpawnerGO = null;
        }

        _instance.RPCPrepareEndMSGame();
        ToggleTimer.Toggle(false);

        // A coroutine is needed because the multiplayer path waits through a countdown before
        // restarting.
        _instance.StartCoroutine(_instance.ServerEndGameCoroutine());
    }

    IEnumerator ServerEndGameCoroutine()
    {
        if (!isSingleGame)
        {
            if (lastWinningPlane != null)
            {
                // The plane's win total is raised by one and pushed to peers through its RPC;
                // single games award no win.
                int winCounts = lastWinningPlane.totalWinCount + 1;
                lastWinningPlane.RPCSetWinRounds(winCounts);
            }
        }

        MSOnlinePlane.CleanAllPlaneList();
        foreach (MSOnlinePlane opc in MSOnlinePlane.allPlanes)
        {
            opc.HideAllPlane();
        }

        RPCSetEndTimer();

        if (isSingleGame)
        {
            GameManager.EndSingleGame();
        }
        else
        {
            GameManager.EndMultiGame();

            MSOnlinePlane.ResetReady();
            RPCShowEndingPanel(GameManager.finalGameTime);

            // Counts down 3, 2, 1 at one-second steps, so the restart comes about three seconds
            // after the ending panel.
            int i = 3;
            while (i > 0)
            {
                RPCShowBottomText(StringHelper.Localize("Game restarts in {0}s", i));
                yield return new WaitForSeconds(1f);
                i--;
            }
            RPCShowBottomText(string.Empty);

            isSingleGame = false;
            RestartGame();
        }
    }

    public void RpcShowGeneralInfo(string text)
    {
        GeneralLabel.SetInfo(text, false);
        // The text shows locally first, then goes out buffered so peers joining later also receive
        // it.
        SyncShowGeneralInfo(text);
    }

    public static void RestartGame()
    {
        if (_instance._debugMode)
        {
            Debug.Log("OnlineGameController:RestartGame()");
        }
        // Enemies and the ending are cleared on all peers before plane numbers are reset and the
        // next round starts.
        _instance.RPCDespawnAllEnemy();
        _instance.RPCHideEndingPanel();

        MSOnlinePlane.ResetPlaneNumber();
        StartGame();
    }

    void PrepareRestartLanGame()
    {
        AudioManager.PlayActionMusic();
        ObjectsGenerator.Reset();
        GameManager.SetStart(true);
        GameManager.SetState (State.Gaming);
    }


    public static void ResetPlaneWinRounds()
    {
        foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes)
        {
            plane.RPCResetWinRounds();
        }
    }

    public static MSOnlinePlane lastWinningPlane
    {
        get
        {
            // A plane still in the game (Gaming) counts as the winner; the stored value is used only
            // when none is.
            foreach (MSOnlinePlane plane in MSOnlinePlane.allPlanes)
            {
                // The first Gaming plane in list order is returned, so with several alive the list
                // order decides.
                if (plane.myStats == PlaneStats.Gaming)
                {
                    return plane;
                }
            }
            return _lastWinningPlane;
        }
        set
        {
            _lastWinningPlane = value;
        }
    }

    #region sync RPC function
    void SyncShowGeneralInfo(string text)
    {
        _myNV.RPC("RPCShowGeneralInfo", RPCMode.OthersBuffered, new object[] { text });
    }

    [RPC]
    public void RPCShowGeneralInfo(string info)
    {
        GeneralLabel.SetInfo(info, false);
    }

    void SyncHideGeneralLabel()
    {
        GeneralLabel.HideText();
        _myNV.RPC("RPCHideGeneralLable", RPCMode.Others, new object[] { });
    }

    [RPC]
    public void RPCHideGeneralLable()
    {
        GeneralLabel.HideText();
    }

    void SyncShowFinalWinnerPage()
    {
        UIEndingPanel.instance.ShowFinalWinnerPage(lastWinningPlane);
        _myNV.RPC("RPCShowFinalWinnerPage", RPCMode.Others, new object[] { });
    }

    [RPC]
    public void RPCShowFinalWinnerPage()
    {
        UIEndingPanel.instance.ShowFinalWinnerPage(lastWinningPlane);
    }

    

    public void SyncHideRoundWinnerPanel()
    {
        UIEndingPanel.instance.HideFinalWinnerPage();
        _myNV.RPC("RPCHideRoundWinnerPanel", RPCMode.Others, new object[] { });
    }

    [RPC]
    public void RPCHideRoundWinnerPanel()
    {
        UIEndingPanel.instance.HideFinalWinnerPage();
    }
    #endregion
    #region RPC simple func
    [RPC]
    public void RPCPrepareRestartLanGame()
    {
        PrepareRestartLanGame();
        // The view's owner runs the step and then forwards it. Receivers don't own the view, so
        // they run it without forwarding again.
        if (_myNV.isMine)
        {
            _myNV.RPC("RPCPrepareRestartLanGame", RPCMode.Others, new object[] { });
        }
    }

    [RPC]
    public void RPCPrepareEndMSGame()
    {
        AudioManager.StopActionMusic();
        CoinsGenerator.DespawnAllCoins();
        // Here the relay depends on being the server rather than on owning the view; clients that
        // receive it don't forward.
        if (Network.isServer)
        {
            _myNV.RPC("RPCPrepareEndMSGame", RPCMode.Others, new object[] { });
        }
    }

    [RPC]
    public void RPCDespawnAllEnemy()
    {
        ObjectsGenerator.ClearScreen();
        if (_myNV.isMine)
        {
           _myNV.RPC("RPCDespawnAllEnemy", RPCMode.Others, new object[] { });
        }
    }

    [RPC]
    public void RPCHideEndingPanel()
    {
        UIMultiEnding.Hide();
        if (_myNV.isMine)
        {
            _myNV.RPC("RPCHideEndingPanel", RPCMode.Others, new object[] { });
        }
    }

    [RPC]
    public void RPCShowEndingPanel(float winnerScore)
    {
        MSOnlinePlane.ResetReady();
        UIEmotions.Hide();
        UIMultiEnding.Show();
        if (_myNV.isMine)
        {
            _myNV.RPC("RPCShowEndingPanel", RPCMode.Others, new object[] { winnerScore });
        }
    }

    [RPC]
    public void RPCShowTimer()
    {
        MasterServerMatch.instance.msTimer.ShowTimer();
        if (_myNV.isMine)
        {
            _myNV.RPC("RPCShowTimer", RPCMode.Others, new object[] { });
        }
    }

    [RPC]
    public void RPCSetEndTimer()
    {
        
        if (!isSingleGame)
        {
            GameManager.SetState (State.LanGameEnding);
        }
        if (_myNV.isMine)
        {
            _myNV.RPC("RPCSetEndTimer", RPCMode.Others, new object[] { });
        }
    }

    [RPC]
    public void RPCSetGameWorld(int shipId, int worldId)
    {
        serverShipItemId = shipId;
        serverWorldIndex = worldId;
        FlyerItem newItem = FlyerDatabase.GetItem(serverShipItemId);
        // For an unknown ship id, the method returns before changing the world or relaying to
        // clients.
        if (newItem == null)
        {
            Debug.LogWarning(string.Format("QOGameManager:OnStartClient - Ship item not found for serverShipItemId={0}", serverShipItemId));
            return;
        }
        FlyerSkinManager.SetCurrentFlyerSkin(FlyerDatabase.GetItem(serverShipItemId), true);
        
        // TVOS 연결 시 함선 이미지 동기화
        if (UnityStandardAssets.Network.LobbyManager.isTVOSConnection)
        {
            // Uses the player's own ship: the multiplayer call above leaves the current flyer as it was.
            TVOSClientController.SetShipSprite(FlyerSkinManager.currentFlyerItem.sprite);
        }

        ExpansionManager.ChangeWorld(serverWorldIndex, false);
        // Buffered so that clients joining later also get the server's ship and world.
        if (Network.isServer)
        {
            _myNV.RPC("RPCSetGameWorld", RPCMode.OthersBuffered, new object[] { shipId, worldId });
        }
    }

    [RPC]
    public void RPCShowBottomText(string info)
    {
        UIBottomText.Set(info);
        if (Network.isServer)
        {
            _myNV.RPC("RPCShowBottomText", RPCMode.Others, new object[] { info });
        }
    }

    [RPC]
    public void RPCShowBottomTextPeriod(string info, float duration)
    {
        UIBottomText.SetDuration(info, duration);
        if (Network.isServer)
        {
            _myNV.RPC("RPCShowBottomTextPeriod", RPCMode.Others, new object[] { info, duration });
        }
    }

    [RPC]
    public void RPCToggleFrontPage()
    {
    }

    [RPC]
    public void RPCToggleEmotion(bool isShown)
    {
        if (isShown)
        {
            UIEmotions.Show();     
        }
        else
        {
            UIEmotions.Hide();
        }
        if (Network.isServer)
        {
            _myNV.RPC("RPCToggleEmotion", RPCMode.Others, new object[] { isShown });
        }
    }

    

    [RPC]
    public void RPCSetPlayerCount(int num)
    {
        _numPlayersThisRound = num;
    }
    #endregion
}
