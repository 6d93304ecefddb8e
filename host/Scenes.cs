// Builds the game's two scenes and the prefabs the scripts load, as the engine's scene and prefab
// files would hold them.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.Build(ShipPrefabs);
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
            string name = DatabaseHelper.SplitCsvRow(rows[i])[1];
            var ship = new GameObject(name);
            ship.AddComponent<SpaceShip>();
            Engine.Prefab(ship, "Prefabs/Ships/" + name);
        }
    }

    static void NewMain()
    {
        MainCamera();
    }

    static void DedicateServer()
    {
        MainCamera();
    }

    static void MainCamera()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }
}
