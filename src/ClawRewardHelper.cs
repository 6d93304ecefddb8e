using UnityEngine;

/// <summary>
/// Runs in edit mode too, so the prize lists are rebuilt every time this is enabled, in the editor
/// or in play.
/// </summary>
[ExecuteInEditMode]
public class ClawRewardHelper : MonoBehaviour
{
    void OnEnable()
    {
        ReadFlyerDatabase();
    }

    void ReadFlyerDatabase()
    {
        // reset container
        ClawRewardItemContainer.shipPrizes.Clear();
        ClawRewardItemContainer.shipIds.Clear();

        // load resource flyer database
        string pathDatabase = "Databases/FlyerDatabase";
        TextAsset assetFlyerDatabase = Resources.Load<TextAsset>(pathDatabase);

        // add additional prize items
        // - coin 20
        ClawRewardItemContainer.shipPrizes.Add("Coins20");
        // -1 marks the coin prize, which has no flyer id.
        ClawRewardItemContainer.shipIds.Add(-1);
        // - flyer prizes
        string[] rows = DatabaseHelper.SplitCsvToRows(assetFlyerDatabase, true);
        // Row 0 is the header. Column 0 is the id, 1 the name and 4 the unlock key.
        for (int idx = 1; idx < rows.Length; idx++)
        {
            string[] data = DatabaseHelper.SplitCsvRow(rows[idx]);
            // if unlock key is not KEY_CLAW then ignore
            if (data[4] != "KEY_CLAW")
                continue;
            // add detected prize
            ClawRewardItemContainer.shipPrizes.Add(data[1]);
            ClawRewardItemContainer.shipIds.Add(DatabaseHelper.GetInt(data[0]));
        }
    }
}
