using UnityEngine;

/// <summary>
/// The emotion buttons of an online round; pressing one (OnEmotionClick) shows that emotion over
/// the player's plane to everyone.
/// </summary>
public class UIEmotions : UIPanel<UIEmotions>
{
    public Sprite[] emotionSprites;

    public static Sprite GetEmotionSprite(int emotionId)
    {
        if (_instance == null)
            return null;
        return _instance.emotionSprites[emotionId];
    }

    public void OnEmotionClick(int emotionId)
    {
        if (OnlineGameManager.myPlane != null)
            OnlineGameManager.myPlane.msEmotion.RPCShowEmotion(emotionId);
    }
}
