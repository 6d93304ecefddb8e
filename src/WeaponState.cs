/// <summary>
/// Whether a plane's weapon, or its soul weapon, is shown.
/// </summary>
public enum WeaponState
{
    Hide,
    Show
}
