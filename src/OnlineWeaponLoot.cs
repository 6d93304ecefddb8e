/// <summary>
/// A weapon to pick up. A plane that takes it equips a weapon; a robot takes it only here
/// (LocalDoLoot). When it appears, the nearest free robot is sent for it.
/// </summary>
public class OnlineWeaponLoot : OnlineLootBase
{
    void Start()
    {
        RobotMaker.NotifyWeaponLoot(transform);
    }

    public override void DoLoot(MSOnlinePlane plane)
    {
        plane.RPCLootWeapon();
        DestorySelf();
    }

    public void LocalDoLoot()
    {
        gameObject.SetActive(false);
    }
}
