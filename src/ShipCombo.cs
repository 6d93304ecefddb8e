using UnityEngine;

/// <summary>
/// The combo of a ship skin: an extra part (comboGO) shown while its plane plays, for a player whose
/// ship allows the combo, or for a high-level robot.
/// </summary>
public class ShipCombo : MonoBehaviour
{
    public GameObject comboGO;

    MSOnlinePlane _shooter;
    bool _isEnabled;

    public void SetPlayerShooter(MSOnlinePlane plane)
    {
        _shooter = plane;
    }

    public void OnSetShipSkin()
    {
        _isEnabled = _shooter != null && _shooter.canActivateCombo;
        ToggleCombo(_isEnabled);
    }

    public void RobotEnableCombo()
    {
        _isEnabled = true;
        ToggleCombo(true);
    }

    public void OnChangeState(PlaneStats state)
    {
        ToggleCombo(_isEnabled && state == PlaneStats.Gaming);
    }

    void ToggleCombo(bool isShown)
    {
        if (comboGO != null)
            comboGO.SetActive(isShown);
    }
}
