/*
 * The royal banker's BegForCoins action adds 20 gold and closes the panel with a success-colored
 * message when GameRng.Next(2) returns 0. On any other result it closes the panel with a
 * failure-colored message and adds no gold.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoyalBankerBehavior : AdvisorBehavior
{
    public override string technicalName => "RoyalBanker";

    public void BegForCoins()
    {
        Debug.Log("BegForCoins");

        if (GameRng.Next(2) == 0)
        {
            GameManager.Instance.Gold += 20;
            TriggerClosePanelEvent("Fine… Take these coins. But don’t make a habit of it. +20G", true, AdvisorsManager.Instance.colorForTextAfterActionSuccess);
        }
        else
        {
            TriggerClosePanelEvent("You dare beg? You will get nothing !", true, AdvisorsManager.Instance.colorForTextAfterActionFail);
        }
    }

}
