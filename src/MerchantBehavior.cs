/*
 * MakeTrade closes the advisor panel without a message, shows the merchant UI, and switches to the
 * MerchantUI state.
 */
using UnityEngine;

public class MerchantBehavior : AdvisorBehavior
{
    public override string technicalName => "Merchant";
    
    public void MakeTrade()
    {
        TriggerClosePanelEvent();
        MerchantUI.Instance.Show();
        GameManager.Instance.ChangeState(GameState.MerchantUI);
    }
    
}
