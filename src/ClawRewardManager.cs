using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The claw machine's prizes, on the claw whose grab clip ends by calling OnGrabEnd. The claw
/// catches a prize by chance (CATCH_CHANCE), drawn from ClawRewardHelper's list without ships the
/// player owns; a caught prize drops at the drop point as a gift while the claw waits. It shows the
/// time left until the prizes reset; when that time is reached there are new prizes to see.
/// hasNewPrizes is kept in PlayerPrefs.
/// </summary>
public class ClawRewardManager : MonoBehaviour
{
    const string PREF_HAS_NEW_PRIZES = "ClawHasNewPrizes";
    const float CATCH_CHANCE = 0.3f;
    const float DROP_DELAY = 1f;

    public GameObject giftPrefab;
    public Transform dropPoint;

    static bool _isResetPending;

    public static bool hasNewPrizes
    {
        get { return PlayerPrefs.GetInt(PREF_HAS_NEW_PRIZES, 1) == 1; }
        set { PlayerPrefs.SetInt(PREF_HAS_NEW_PRIZES, value ? 1 : 0); }
    }

    /// <summary>
    /// Called each frame by the claw machine, which runs while its machine is closed, so the reset
    /// is seen from the front page too.
    /// </summary>
    public static void UpdateResetTimer()
    {
        float secondsLeft = ClawMachine.nextFreeTime - Time.time;
        ClawMachine.UpdateTimer(TimeSpan.FromSeconds(Math.Max(0f, secondsLeft)));
        if (secondsLeft > 0f)
        {
            _isResetPending = true;
        }
        else if (_isResetPending)
        {
            _isResetPending = false;
            hasNewPrizes = true;
            ClawMachine.CheckHideClawNew();
        }
    }

    public void OnGrabEnd()
    {
        ClawMachine machine = ClawMachine.instance;
        int prizeIndex = DrawPrize();
        if (prizeIndex >= 0)
            StartCoroutine(DropPrizeCoroutine(prizeIndex));
        machine.StartCoroutine(machine.MoveToDropPosition());
    }

    IEnumerator DropPrizeCoroutine(int prizeIndex)
    {
        ClawMachine.instance.WaitForPickUp();
        yield return new WaitForSeconds(DROP_DELAY);
        GameObject gift = Instantiate(giftPrefab, dropPoint.position, Quaternion.identity);
        gift.GetComponent<GiftPickUp>().SetPrize(prizeIndex);
    }

    /// <summary>
    /// An index of ClawRewardItemContainer's lists, or -1 when nothing is caught.
    /// </summary>
    static int DrawPrize()
    {
        if (UnityEngine.Random.value >= CATCH_CHANCE)
            return -1;

        List<int> prizes = new List<int>();
        for (int i = 0; i < ClawRewardItemContainer.shipIds.Count; i++)
        {
            int shipId = ClawRewardItemContainer.shipIds[i];
            if (shipId < 0 || !FlyerDatabase.GetItem(shipId).hasOwned)
                prizes.Add(i);
        }
        return prizes.Count == 0 ? -1 : prizes[UnityEngine.Random.Range(0, prizes.Count)];
    }
}
