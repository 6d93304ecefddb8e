// The game in the NewMain scene: its managers, the main menu and the start screens, the game-play
// screens, and the prefabs of the player's plane, the game controller and the enemies.
using System;
using UnityEngine;
using static Build;

public static partial class Scenes
{
    static readonly string[] BOSSES = { "Dinosaur", "Dandelion", "GiantHand", "Octopus", "OperaHouse", "PunkBoy", "EyeBall" };

    static GameObject GameManagers()
    {
        OnlineGameManager online = Obj<OnlineGameManager>("OnlineGameManager");
        online.startDedicateServer = Environment.GetEnvironmentVariable("DEDICATED_SERVER") == "1";
        online.playerPrefab = networkPrefabs["Player"] = Player();
        OnlineGameController controller = NetworkPrefab<OnlineGameController>("OnlineGameController");
        online.onlineGameControllerPrefab = controller.gameObject;
        GameObject spawner = RoundPrefabs(controller);
        Obj<StartGameManager>("StartGameManager");
        Obj<StartGame>("StartGame");
        Obj<StatsManager>("StatsManager");
        ObjectsGenerator enemies = Obj<ObjectsGenerator>("ObjectsGenerator");
        enemies.bulletPrefab = Bullet();
        enemies.laserPrefab = Laser();
        enemies.bossPrefabs = Array.ConvertAll(BOSSES, Boss);
        Obj<CoinsGenerator>("CoinsGenerator").coinPrefab = Coin();
        return spawner;
    }

    /// <summary>The main menu and the game-mode panel on the front page, the splash and the intro.</summary>
    static void StartScreens(Transform ui, Transform frontpage)
    {
        Label("Start", Obj<UIMainMenu>("MainMenu", frontpage).transform, "Start");
        UIGameMode mode = Obj<UIGameMode>("GameMode", frontpage);
        Label("Single", mode.transform, "Single");
        Label("Multi", mode.transform, "Multi");
        SplashScreen splash = Obj<SplashScreen>("Splash", ui);
        Label("Title", splash.transform, "Splash");
        splash.playBtnGO = Label("Play", splash.transform, "Play").gameObject;
        Label("Title", Obj<UIIntro>("Intro", ui).transform, "Intro");
    }

    static void GameScreens(Transform ui)
    {
        UIGamePlay gamePlay = Obj<UIGamePlay>("GamePlay", ui);
        Set(gamePlay, "_gamePlayScoreLabel", Label("Score", gamePlay.transform));
        Set(gamePlay, "_recordingIconGO", Sprite("Recording", gamePlay.transform, "recording").gameObject);
        Obj<UILabel>("MiddleText", ui).gameObject.AddComponent<UIMiddleText>();
        Obj<UILabel>("TopText", ui).gameObject.AddComponent<UITopText>();
        Obj<UILabel>("BottomText", ui).gameObject.AddComponent<UIBottomText>();
        Obj<UILabel>("GeneralLabel", ui).gameObject.AddComponent<GeneralLabel>();

        UISidePanels side = Obj<UISidePanels>("SidePanels", ui);
        Set(side, "_highScoreLabel", Label("HighScore", side.transform));
        Set(side, "_scoreSlider", Obj<UISlider>("Slider", side.transform));
        Set(side, "_currentScoreLabel", Label("CurrentScore", side.transform));
        Set(side, "_killedByLabel", Label("KilledBy", side.transform));
        string[] causes = { "Bullet", "Laser" };
        for (int id = 0; id < 10; id++)
        {
            string cause = id < 2 ? causes[id] : id < 9 ? BOSSES[id - 2] : "Any";
            UIStatsItemSlot slot = Obj<UIStatsItemSlot>("Stat" + cause, side.transform);
            slot.slotID = id;
            UILabel label = slot.gameObject.AddComponent<UILabel>();
            label.text = cause + ": ";
            Set(slot, "_myLabel", label);
            side.statSlots.Add(slot);
        }

        UISingleEnding ending = Obj<UISingleEnding>("SingleEnding", ui);
        ending.scoreLabel = Label("Score", ending.transform);
        ending.bestLabel = Label("Best", ending.transform);
    }

    static T NetworkPrefab<T>(string name) where T : Component
    {
        GameObject go = Obj(name);
        go.AddComponent<NetworkView>();
        T component = go.AddComponent<T>();
        Prefab(go);
        return component;
    }

    /// <summary>
    /// The player's plane: its trigger collider takes the hits; the view shows the current ship
    /// and blinks while the screen is not touched.
    /// </summary>
    static GameObject Player()
    {
        GameObject go = Obj("Player");
        go.tag = "Player";
        go.AddComponent<NetworkView>();
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        go.AddComponent<CircleCollider2D>().radius = 0.3f;
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        MSOnlinePlane plane = go.AddComponent<MSOnlinePlane>();
        plane.msController = go.AddComponent<MSOnlineController>();
        plane.msController.hitEffect = Obj<ParticleObject>("HitEffect", go.transform);
        plane.msEmotion = go.AddComponent<MSOnlineEmotion>();
        plane.msEmotion.emotionGO = Obj("Emotion", go.transform);
        plane.msEmotion.emotionSprite = plane.msEmotion.emotionGO.AddComponent<SpriteRenderer>();
        PlaneView view = Obj<PlaneView>("View", go.transform);
        Set(view, "myPlaneModel", plane);
        Set(view, "_circleGO", Obj("Circle", view.transform));
        view.gameObject.AddComponent<Animation>().AddClip("blink", 0.5f);
        view.gameObject.AddComponent<blink>();
        return Prefab(go);
    }

    /// <summary>Missing art: a blank sprite named after what it stands for.</summary>
    static void Placeholder(GameObject go, string sprite)
    {
        go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
    }

    static GameObject Bullet()
    {
        GameObject go = Obj("Bullet");
        Placeholder(go, "bullet");
        go.tag = "Bullet";
        go.AddComponent<CircleCollider2D>().radius = 0.1f;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BulletLogic>();
        return Prefab(go);
    }

    /// <summary>A laser beam across the screen, turning once the game is long enough.</summary>
    static GameObject Laser()
    {
        GameObject go = Obj("Laser");
        Placeholder(go, "laser");
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 12f);
        go.AddComponent<KillerScript>().killerId = 1;
        go.AddComponent<LaserLogic>();
        go.AddComponent<Animation>().AddClip("rotate", 4f).wrapMode = WrapMode.Loop;
        go.AddComponent<LaserRotation>();
        return Prefab(go);
    }

    static GameObject Boss(string name)
    {
        GameObject go = Obj(name);
        Placeholder(go, name.ToLowerInvariant());
        go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<KillerScript>().killerId = Array.IndexOf(BOSSES, name) + 2;
        return Prefab(go);
    }

    static GameObject Coin()
    {
        GameObject go = Obj("Coin");
        Placeholder(go, "coin");
        go.tag = "Coin";
        go.AddComponent<CircleCollider2D>().radius = 0.2f;
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        go.AddComponent<Animation>().AddClip("collectCoin", 0.3f);
        return Prefab(go);
    }
}
