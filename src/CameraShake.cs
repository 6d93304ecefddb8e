/*
 * Static Shake reaches the CameraShake whose Awake ran last. It starts a coroutine that moves the
 * camera's local position randomly by up to MAGNITUDE on x and y each frame for DURATION seconds.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera it is on for a moment, then puts it back.
/// </summary>
public class CameraShake : MonoBehaviour
{
    const float DURATION = 0.3f;
    const float MAGNITUDE = 0.15f;

    static CameraShake _instance;
    bool _isShaking;

    void Awake()
    {
        _instance = this;
    }

    public static void Shake()
    {
        // A call during a running shake is ignored, so origin stays the resting position.
        if (_instance != null && _instance.isActiveAndEnabled && !_instance._isShaking)
            _instance.StartCoroutine(_instance.ShakeCoroutine());
    }

    IEnumerator ShakeCoroutine()
    {
        _isShaking = true;
        Vector3 origin = transform.localPosition;
        float endTime = Time.time + DURATION;
        while (Time.time < endTime)
        {
            transform.localPosition = origin + new Vector3(Random.Range(-MAGNITUDE, MAGNITUDE), Random.Range(-MAGNITUDE, MAGNITUDE), 0f);
            yield return null;
        }
        transform.localPosition = origin;
        _isShaking = false;
    }
}
