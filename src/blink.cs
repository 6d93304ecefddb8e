/*
 * After two seconds of game time, replays the blink clip on animation layer 2 whenever it stops,
 * unless the primary button is held.
 */
using UnityEngine;

public class blink : MonoBehaviour
{
    Animation _anim;
    public SpriteRenderer sr;

    void Awake()
    {
        _anim = GetComponent<Animation>();
        _anim["blink"].layer = 2;
    }

    void FixedUpdate()
    {
        if (GameManager.gameTime > 2)
        {
            if (!Input.GetMouseButton(0) && !_anim.IsPlaying("blink"))
            {
                _anim.Play("blink");
            }
        }
    }
}
