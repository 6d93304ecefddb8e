using UnityEngine;

/// <summary>
/// A prize the claw dropped, waiting to be picked up: 20 coins, or a KEY_CLAW ship. Picking it up
/// (OnClick) grants the prize, frees the claw machine and removes the gift.
/// </summary>
public class GiftPickUp : MonoBehaviour
{
    const int COIN_PRIZE = 20;

    static int _waitingGifts;

    int _prizeIndex;

    public static bool allPrizesClaimed
    {
        get { return _waitingGifts == 0; }
    }

    void OnEnable()
    {
        _waitingGifts++;
    }

    void OnDisable()
    {
        _waitingGifts--;
    }

    public void SetPrize(int prizeIndex)
    {
        _prizeIndex = prizeIndex;
    }

    public void OnClick()
    {
        int shipId = ClawRewardItemContainer.shipIds[_prizeIndex];
        if (shipId < 0)
            MoneyManager.AddCoins(COIN_PRIZE);
        else
            FlyerSkinManager.GetFlyerSkin(FlyerDatabase.GetItem(shipId));
        Debug.Log("GiftPickUp: got " + ClawRewardItemContainer.shipPrizes[_prizeIndex]);

        ClawMachine.instance.ItemPickedUp();
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
