/*
 * Start dialog for attempts that hands off to the recharge dialog or the buy-attempts dialog. It
 * closes itself, then subscribes to that dialog's finish event and reopens when the event arrives.
 */
using UnityEngine;

public class UIAttempsStartDialog : UIDialogBase 
{
    public void OnBuyButton()
    {
        CloseWindow();

        // The subscription is made before the request is sent, so a finish event raised in
        // response is not missed.
        EventManager.Subsribe(GlobalEvents.RechargeFinished, OnRechargeFinished);
        
        EventManager.SendEvent (GlobalEvents.UIShowRechargeDialog);
    }

    public void OnCloseClicked()
    {
        CloseWindow ();

		EventManager.SendEvent (GlobalEvents.ShowAttempsFinished);
    }

    void OnRechargeFinished(object param)
    {
        // The handler unsubscribes on first delivery, so each buy press reopens the dialog at most
        // once.
        EventManager.Unsubsribe(GlobalEvents.RechargeFinished, OnRechargeFinished);

		gameObject.SetActive(true);
    }

    public void OnBuyButtonAttemps()
    {
        CloseWindow();

        EventManager.Subsribe(GlobalEvents.BuyAttempsFinished, OnAttempsFinished);

        EventManager.SendEvent(GlobalEvents.UIShowBuyAttempsDialog);
    }

    void OnAttempsFinished(object param)
    {
        EventManager.Unsubsribe(GlobalEvents.BuyAttempsFinished, OnAttempsFinished);

		gameObject.SetActive(true);
    }
}
