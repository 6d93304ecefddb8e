using System.Collections;
using UnityEngine;

/// <summary>
/// A short effect: PlayEffect shows it for its duration.
/// </summary>
public class ParticleObject : MonoBehaviour
{
    public float duration = 0.5f;

    public void PlayEffect()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(HideCoroutine());
    }

    IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
    }
}
