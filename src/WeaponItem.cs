using UnityEngine;

/// <summary>
/// One weapon row: 0 id, 1 name (also the name of its object), 2 level, 3 prefab path. A row
/// without an id, name or prefab path is refused.
/// </summary>
public class WeaponItem : DatabaseItem
{
    public int id { get; private set; }
    public string name { get; private set; }
    public int level { get; private set; }
    public string prefabPath { get; private set; }

    public override bool FeedData(string[] data)
    {
        int c = data.Length;
        id = c > 0 ? DatabaseHelper.GetInt(data[0], -1) : -1;
        name = c > 1 ? data[1] : string.Empty;
        level = c > 2 ? DatabaseHelper.GetInt(data[2], 1) : 1;
        prefabPath = c > 3 ? data[3] : string.Empty;
        if (id == -1 || string.IsNullOrEmpty(name) || string.IsNullOrEmpty(prefabPath))
        {
            Debug.LogError(string.Format("WeaponItem:FeedData - Get corrupted data when create item id: {0}", id));
            return false;
        }
        return true;
    }
}
