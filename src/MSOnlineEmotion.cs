/*
 * Shows an emotion sprite for two seconds on each client. RPCShowEmotion runs it locally and, on
 * the owner, relays it unbuffered to the others, so players who join later do not see it.
 */
using UnityEngine;
using System.Collections;

public class MSOnlineEmotion : MonoBehaviour
{
    public GameObject emotionGO;
    public SpriteRenderer emotionSprite;

    IEnumerator hideEmotionIEnumerator;

    public void ShowEmotion(int emotionId)
    {
        // The dedicated server has no one to show bubbles to; a player who hosts the match still
        // shows them.
        if (Network.isServer && DedicateServer.instance != null)
        {
            return;
        }

        // Stopping the pending hide lets a new emotion stay up for the full two seconds.
        if(hideEmotionIEnumerator != null)
        {
            StopCoroutine(hideEmotionIEnumerator);
        }
        emotionGO.SetActive(true);
        emotionSprite.sprite = UIEmotions.GetEmotionSprite(emotionId);

        hideEmotionIEnumerator = HideEmotionCoroutine(2f);
        StartCoroutine(hideEmotionIEnumerator);
    }

    public IEnumerator HideEmotionCoroutine(float duration)
    {
        // A zero or negative duration hides the emotion at once.
        if (duration > 0)
        {
            yield return new WaitForSeconds(duration);
        }

        emotionGO.SetActive(false);
    }

    [RPC]
    public void RPCShowEmotion(int id)
    {
        ShowEmotion(id);

        if (GetComponent<NetworkView>().isMine)
        {
            GetComponent<NetworkView>().RPC("RPCShowEmotion", RPCMode.Others, id);
        }

    }
}
