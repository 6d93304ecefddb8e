// What the online rounds need in the NewMain scene: the prefabs the servers instantiate over the
// network (the dedicated server's game manager, the enemy spawner with its coin maker and weapon
// loot), the weapons and soul weapons the scripts load, the robots, and the round's screens.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Scenes
{
    /// <summary>The prefabs a remote peer instantiates here over the network, by name (peer spawn).</summary>
    public static readonly Dictionary<string, GameObject> networkPrefabs = new Dictionary<string, GameObject>();

    /// <summary>Weapons (a trigger at a plane's tail, whose kills the plane is told of) and soul weapons.</summary>
    static void WeaponPrefabs()
    {
        string[] rows = DatabaseHelper.SplitCsvToRows(Resources.Load<TextAsset>("Databases/WeaponDatabase"), true);
        for (int i = 1; i < rows.Length; i++)
        {
            string[] row = DatabaseHelper.SplitCsvRow(rows[i]);
            GameObject weapon = Obj(row[1]);
            CircleCollider2D edge = weapon.AddComponent<CircleCollider2D>();
            edge.radius = 0.25f;
            edge.isTrigger = true;
            weapon.AddComponent<PVPKillerNotifier>();
            Prefab(weapon, row[3]);
        }
        for (int level = 1; level <= 5; level++)
            Prefab(Obj<SpriteRenderer>("Soul" + level).gameObject, "Prefabs/Souls/Soul" + level);
    }

    static T Network<T>(string name) where T : Component
    {
        T component = NetworkPrefab<T>(name);
        networkPrefabs[name] = component.gameObject;
        return component;
    }

    /// <summary>The spawner with its coin maker, and the weapon loot, a pick-up (tagged Coin, so touching it is no hit).</summary>
    static GameObject EnemySpawner()
    {
        MSOnlineEnemySpawner spawner = Network<MSOnlineEnemySpawner>("MSOnlineEnemySpawner");
        spawner.coinMaker = Obj<CoinMaker>("CoinMaker", spawner.transform).gameObject;
        spawner.coinMaker.SetActive(false);
        OnlineWeaponLoot loot = Network<OnlineWeaponLoot>("WeaponLoot");
        loot.tag = "Coin";
        CircleCollider2D area = loot.gameObject.AddComponent<CircleCollider2D>();
        area.radius = 0.3f;
        area.isTrigger = true;
        Set(spawner, "weaponLootPrefab", loot.gameObject);
        return spawner.gameObject;
    }

    static GameObject RoundPrefabs(OnlineGameController controller)
    {
        GameObject spawner = EnemySpawner();
        controller.enemySpawnerPrefab = spawner;
        Network<DSGameManager>("DSGameManager").enemySpawnerPrefab = spawner;
        Obj<RobotMaker>("RobotMaker").robotPrefab = Robot();
        return spawner;
    }

    /// <summary>A robot: it looks like a plane (tagged Player, so touching it only pushes) and wields a weapon.</summary>
    static GameObject Robot()
    {
        GameObject go = Obj("Robot");
        go.tag = "Player";
        RobotPlane plane = go.AddComponent<RobotPlane>();
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        CircleCollider2D collider = go.AddComponent<CircleCollider2D>();
        collider.radius = 0.3f;
        collider.isTrigger = true;
        RobotPlaneController controller = go.AddComponent<RobotPlaneController>();
        Set(controller, "planeModel", plane);
        Set(controller, "myCollider", collider);
        Set(controller, "myWeaponHinge", go.AddComponent<HingeJoint2D>());
        controller.hitEffect = Obj<ParticleObject>("HitEffect", go.transform);
        Set(Obj<RobotPlaneView>("View", go.transform), "myPlaneModel", plane);
        RobotWeaponView weapon = Obj<RobotWeaponView>("Weapon", go.transform);
        Set(weapon, "myPlaneModel", plane);
        Set(weapon, "myRigidbody2D", body);
        Set(Obj<RobotSoulWeaponView>("Soul", go.transform), "myPlaneModel", plane);
        Set(go.AddComponent<RobotSoulWeaponController>(), "myPlaneModel", plane);
        return Prefab(go);
    }

    static void RoundScreens(Transform ui)
    {
        UIMultiEnding ending = Obj<UIMultiEnding>("MultiEnding", ui);
        ending.resultsLabel = Label("Results", ending.transform);
        UILabel spreeLabel = Obj<UILabel>("KillingSpree", ui);
        spreeLabel.gameObject.AddComponent<UIKillingSpree>();
        spreeLabel.gameObject.AddComponent<Animation>().AddClip("spree", 1f).shows = spreeLabel;
        UIEmotions emotions = Obj<UIEmotions>("Emotions", ui);
        emotions.emotionSprites = new Sprite[4];
        for (int i = 0; i < emotions.emotionSprites.Length; i++)
        {
            emotions.emotionSprites[i] = new Sprite { name = "emotion" + i };
            Label("Emotion" + i, emotions.transform, "Emotion " + i);
        }
    }
}
