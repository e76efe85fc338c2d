/*
 * Offers to refill energy or ladder attempts, chosen by mode, for a price read from GameOptions.
 * OnShow fills the cost widget, the %cost% token and the localized text ID. OnBuyButton closes the
 * window. If the player can afford the price, it pays, credits the resource, saves the profile and
 * reports an analytics event. Otherwise it opens the currency shop and sets this dialog active
 * again when that purchase flow finishes.
 */
using System;
using UnityEngine;

using TextUtils;

public class UIRechargeDialog : UIDialogBase
{
	public enum REfillMode
	{
		Energy,
		Ladder
	}

	[SerializeField]
	private UICost costObject;

	[SerializeField]
	private string dialogText;

	[SerializeField]
	private TextLocalization dialogTextField;

	[SerializeField]
	private UIRechargeDialog.REfillMode mode;

    public void OnBuyButton()
    {
        this.CloseWindow();

        HCPlayerProfileMoney profileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
        if (profileComponent != null)
        {
            // Stays true when the price cannot be paid, which sends the player to the shop. It is
            // cleared as soon as IsCanPay passes.
            bool flag = true;
            switch (this.mode)
            {
                case UIRechargeDialog.REfillMode.Energy:
                    if (profileComponent.IsCanPay(GameOptions.GetInstance().refillEnergyMoneyType, GameOptions.GetInstance().refillEnergyConst))
                    {
                        flag = false;
                        // If the affordability check passes but ChangeMoney returns false, nothing
                        // is credited, yet the finish events below are still sent.
                        if (profileComponent.ChangeMoney(GameOptions.GetInstance().refillEnergyMoneyType, -GameOptions.GetInstance().refillEnergyConst, true, true, true, true))
                        {
                            // After payment, adds a fixed 10000000 to Energy and stores the
                            // profile.
                            profileComponent.ChangeMoney(Money.InternalType.Energy, 10000000, true, true, true, true);
                            HCPlayerProfile.Instance.Store();
                            RestoredEnergyAnalyticsEvent eventInst = AnalyticsManager.Instance.GetEvent<RestoredEnergyAnalyticsEvent>();
                            eventInst.Activate(GameOptions.GetInstance().refillEnergyMoneyType.ToString(), GameOptions.GetInstance().refillEnergyConst);
                        }
                    }
                    break;

                case UIRechargeDialog.REfillMode.Ladder:
                    if (profileComponent.IsCanPay(GameOptions.GetInstance().refillLAttemptMoneyType, GameOptions.GetInstance().refillLAttemptConst))
                    {
                        flag = false;
                        if (profileComponent.ChangeMoney(GameOptions.GetInstance().refillLAttemptMoneyType, -GameOptions.GetInstance().refillLAttemptConst, true, true, true, true))
                        {
                            profileComponent.ChangeMoney(Money.InternalType.LedderAttempt, 10000000, true, true, true, true);
                            HCPlayerProfile.Instance.Store();
                            RestoredLadderAttemptsAnalyticsEvent eventInst = AnalyticsManager.Instance.GetEvent<RestoredLadderAttemptsAnalyticsEvent>();
                            eventInst.Activate(GameOptions.GetInstance().refillLAttemptMoneyType.ToString(), GameOptions.GetInstance().refillLAttemptConst);
                        }
                    }
                    break;
            }

            if (flag)
            {
                // This subscription lasts for one purchase: OnBuyCurrencyPackFinished removes it
                // again and sets this object active.
                EventManager.Subsribe(GlobalEvents.BuyCurrencyPackFinished, new System.Action<object>(this.OnBuyCurrencyPackFinished));
                EventManager.SendEvent(GlobalEvents.UIShowBuyCurrencyDialog);
            }
            else
            {
                EventManager.SendEvent(GlobalEvents.RechargeFinished);
                EventManager.SendEvent(GlobalEvents.AttemtsFinished);
            }
        }
    }

    /// <summary>
    /// Sends the same two finish events as a paid refill, so listeners cannot tell a cancel from a
    /// purchase by these events alone.
    /// </summary>
    public void OnCancelButton()
    {
        CloseWindow();
        EventManager.SendEvent(GlobalEvents.RechargeFinished);
        EventManager.SendEvent(GlobalEvents.AttemtsFinished);
    }

    protected override void OnShow()
	{
		base.OnShow();
		TextTokenManager textTokenManager = null;
		textTokenManager = this.dialogTextField.GetComponent<TextTokenManager>();
		int Cost = 0;
		switch (this.mode)
		{
		case UIRechargeDialog.REfillMode.Energy:
			this.costObject.SetCost(GameOptions.GetInstance().refillEnergyMoneyType, GameOptions.GetInstance().refillEnergyConst.ToString());
			Cost = GameOptions.GetInstance().refillEnergyConst;
			break;
		case UIRechargeDialog.REfillMode.Ladder:
			this.costObject.SetCost(GameOptions.GetInstance().refillLAttemptMoneyType, GameOptions.GetInstance().refillLAttemptConst.ToString());
			Cost = GameOptions.GetInstance().refillLAttemptConst;
			break;
		}
		// The token is set only when dialogTextField carries a TextTokenManager. The text ID is
		// applied either way.
		if (textTokenManager != null)
		{
			textTokenManager.SetToken("%cost%", Cost);
		}
		this.dialogTextField.TextID = this.dialogText;
	}

	private void OnBuyCurrencyPackFinished(object param)
	{
		EventManager.Unsubsribe(GlobalEvents.BuyCurrencyPackFinished, new System.Action<object>(this.OnBuyCurrencyPackFinished));
		base.gameObject.SetActive(true);
	}
}
