/*
 * Spins the object about its z axis at a random speed between rotateSpeedMin and rotateSpeedMax
 * degrees per second, picking anew after each random interval between the change-time bounds.
 */
using UnityEngine;

public class RotateMachine : MonoBehaviour
{
    Transform _myTransform;
    public float changeTimeMin = 2f;
    public float changeTimeMax = 10f;
    public float rotateSpeedMin = 2f;
    public float rotateSpeedMax = 20f;
    /// <summary>
    /// -1 forces a pick on the first tick, replacing the initial 3.
    /// </summary>
    float nextChangeTime = -1f;
    float curSpeed = 3f;

    void Start()
    {
        _myTransform = transform;
    }

    void FixedUpdate()
    {
        if (Time.time > nextChangeTime)
        {
            nextChangeTime = Time.time + Random.Range(changeTimeMin, changeTimeMax);
            curSpeed = Random.Range(rotateSpeedMin, rotateSpeedMax);
        }
        _myTransform.Rotate(0, 0, curSpeed * Time.deltaTime);
    }
}
