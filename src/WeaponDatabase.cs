/// <summary>
/// The weapons, read from Databases/WeaponDatabase.csv.
/// </summary>
public class WeaponDatabase : Database<WeaponItem>
{
    /// <summary>
    /// Gives the base class the database file name, WeaponDatabase.
    /// </summary>
    protected override string filenameDatabase
    {
        get { return "WeaponDatabase"; }
    }

    public static WeaponItem GetItem(int id)
    {
        // Gives the first weapon with that id, or null when none matches.
        return DatabaseManager.GetItems<WeaponItem>().Find(item => item.id == id);
    }

    public static WeaponItem GetItem(string weaponName)
    {
        // Matches the name exactly, case included; the first match wins, and null comes back when
        // none matches.
        return DatabaseManager.GetItems<WeaponItem>().Find(item => item.name == weaponName);
    }
}
