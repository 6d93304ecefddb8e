/*
 * Speeds the rotate clip up as game time passes: stopped up to 38 s, 0.2 after that, 0.8 after 65
 * s and 1.4 after 180 s.
 */
using UnityEngine;

public class LaserRotation : MonoBehaviour
{
    void FixedUpdate()
    {
        if (GameManager.gameTime > 180)
        {
            GetComponent<Animation>()["rotate"].speed = 1.4f;
            if (!GetComponent<Animation>().isPlaying)
            {
                GetComponent<Animation>().Play();
            }
        }
        else if (GameManager.gameTime > 65)
        {
            GetComponent<Animation>()["rotate"].speed = 0.8f;
            if (!GetComponent<Animation>().isPlaying)
            {
                GetComponent<Animation>().Play();
            }
        }
        else if (GameManager.gameTime > 38)
        {
            // Here the speed is set only when starting, so a clip already playing keeps its speed.
            if (!GetComponent<Animation>().isPlaying)
            {
                GetComponent<Animation>()["rotate"].speed = 0.2f;
                GetComponent<Animation>().Play();
            }
        }
        else
            GetComponent<Animation>().Stop();
    }
}
