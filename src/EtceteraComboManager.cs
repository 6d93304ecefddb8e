using UnityEngine;

/// <summary>
/// The device's toasts. The device is not part of this build: a toast is printed and stays readable
/// for its duration, 3.5 s for a long one and 2 s for a short one.
/// </summary>
public static class EtceteraComboManager
{
    static string _toast;
    static float _toastEndTime;

    /// <summary>
    /// The toast on screen, or null.
    /// </summary>
    public static string toast
    {
        get { return Time.time < _toastEndTime ? _toast : null; }
    }

    public static void ShowToast(string text, bool isLong)
    {
        _toast = text;
        _toastEndTime = Time.time + (isLong ? 3.5f : 2f);
        Debug.Log("Toast: " + text);
    }
}
