// Builds the game's two scenes and the prefabs the scripts load, as the engine's scene and prefab
// files would hold them.
using UnityEngine;
using static Build;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.Build(() =>
        {
            ShipPrefabs();
            WeaponPrefabs();
        });
        Engine.RegisterScene("NewMain", NewMain);
        Engine.RegisterScene("DedicateServer", DedicateServer);
    }

    /// <summary>A placeholder ship (with SpaceShip) under Prefabs/Ships/NAME for each flyer row.</summary>
    static void ShipPrefabs()
    {
        TextAsset database = Resources.Load<TextAsset>("Databases/FlyerDatabase");
        string[] rows = DatabaseHelper.SplitCsvToRows(database, true);
        for (int i = 1; i < rows.Length; i++)
        {
            string[] row = DatabaseHelper.SplitCsvRow(rows[i]);
            string name = row[1];
            GameObject ship = Obj(name);
            ship.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("FlyerSprites/" + row[2]);
            ship.AddComponent<SpaceShip>().explosionGO = Obj("Explosion", ship.transform);
            Prefab(ship, "Prefabs/Ships/" + name);
        }
    }

    /// <summary>
    /// Starts the game: loads NewMain, with the analytics manager that stays for the whole run, and
    /// runs its first frame; when NewMain hands over to the dedicated server's scene, that one
    /// starts its server in the next frames.
    /// </summary>
    public static void Start()
    {
        Engine.LoadScene("NewMain");
        Engine.Build(() => Obj<UmengManager>("UmengManager"));
        Engine.Step();
        if (Engine.sceneName != "NewMain")
        {
            Engine.Step();
            Engine.Step();
        }
    }

    static void NewMain()
    {
        MainCamera();
        Obj<GameManager>("GameManager");
        GameCenterPlayGamesManager gameCenter = Obj<GameCenterPlayGamesManager>("GameCenterPlayGamesManager");
        Set(gameCenter, "_survivalLeaderboardIdIOSArray", new[] { "LEADERBOARD_ID_ORIGINAL_IOS", "LEADERBOARD_ID_SPACE_IOS" });
        Set(gameCenter, "_survivalLeaderboardIdAndroidArray", new[] { "LEADERBOARD_ID_ORIGINAL_ANDROID", "LEADERBOARD_ID_SPACE_ANDROID" });
        Obj<ClawRewardHelper>("ClawRewardHelper");
        Obj<Example>("Example");
        GameObject spawner = GameManagers();

        Transform ui = Obj("UI").transform;
        Top(ui);
        StartScreens(ui, Frontpage(ui));
        GameScreens(ui);
        OnlineScreens(ui);
        RoundScreens(ui);
        MatchScreens(ui, spawner);
        Shops(ui);
        ClawMachine(ui);
        Dialogs(ui);
        EventButtons(ui);
    }

    /// <summary>The dedicated server: its game manager and enemy spawner, and the plane joiners instantiate.</summary>
    static void DedicateServer()
    {
        MainCamera();
        DSGameManager manager = Network<DSGameManager>("DSGameManager");
        manager.enemySpawnerPrefab = EnemySpawner();
        Obj<DedicateServer>("DedicateServer").dsGameManagerPrefab = manager.gameObject;
        networkPrefabs["Player"] = Player();
    }

    static void MainCamera()
    {
        Camera camera = Obj<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.gameObject.AddComponent<CameraShake>();
    }
}
