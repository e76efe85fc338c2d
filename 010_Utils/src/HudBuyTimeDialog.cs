/*
 * Second step of the warning-then-buy flow, where HUDBuyTimeWarningDialog subscribes this
 * LoseAlert and later activates the dialog. LoseAlert only fills in price, currency and seconds,
 * without locking the game or showing itself. BuyPress charges the cost and extends the time
 * limit, and ClosePress unlocks the game and rechecks its end.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HudBuyTimeDialog : UIDialogBase
{
	[SerializeField]
	private TextUtils.TextTokenManager tokenMngr;

	public UICurrency currencyField;

	private bool buyPressed;

	private int extraTime;

	private Money.InternalType moneyType;

	private int cost;

	public void BuyPress()
	{
		base.CloseWindow();
		HCPlayerProfileMoney profileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
		if (profileComponent == null)
		{
			return;
		}
		// When the charge fails, the currency shop opens and the game stays locked. The dialog
		// returns once the pack purchase finishes.
		bool flag = profileComponent.ChangeMoney(this.moneyType, -this.cost, true, true, true, true);
		if (!flag)
		{
			EventManager.Subsribe(GlobalEvents.BuyCurrencyPackFinished, new Action<object>(this.OnBuyCurrencyPackFinished));
			EventManager.SendEvent(GlobalEvents.UIShowBuyCurrencyDialog);
		}
		else
		{
			// Lowers timeCounter by extraTime seconds, and the game is unlocked only if this
			// modification succeeds.
			if (BattleControllers.GetGameConditionsController().ModifyConditionRT<GCTimeLimitLose>("timeCounter", -this.extraTime))
			{
				TimeAddAnalyticsEvent @event = AnalyticsManager.Instance.GetEvent<TimeAddAnalyticsEvent>();
				@event.GrabDataAndActivate();
				BattleControllers.UnlockGame();
				BattleControllers.RecheckGameEnd();
			}
			else
			{
				DebugExtension.LogError("ModifyConditionRT<GCTimeLimitLose> error");
			}
		}
	}

	public void ClosePress()
	{
		base.CloseWindow();
		BattleControllers.UnlockGame();
		BattleControllers.RecheckGameEnd();
	}

	public void LoseAlert()
	{
		LevelSequenceDescriptor activeCampaign = SingletonMonoBehaviour<CampaignsController>.Instance.getActiveCampaign();
		if (activeCampaign != null && activeCampaign.CanBuyTime)
		{
			if (BattleControllers.GetGameConditionsController().CheckCondition<GCTimeLimitLose>())
			{
				this.currencyField.SetMoney(activeCampaign.MoneyType, activeCampaign.CostTime);
				this.moneyType = activeCampaign.MoneyType;
				this.cost = activeCampaign.CostTime;
				this.extraTime = activeCampaign.TimeInSeconds;
				if (this.tokenMngr != null)
				{
					this.tokenMngr.SetToken("%time%", this.extraTime);
				}
			}
		}
	}

	private void OnBuyCurrencyPackFinished(object param)
	{
		// Removes itself first, so the handler runs once per failed purchase.
		EventManager.Unsubsribe(GlobalEvents.BuyCurrencyPackFinished, new Action<object>(this.OnBuyCurrencyPackFinished));
		base.gameObject.SetActive(true);
	}
}
