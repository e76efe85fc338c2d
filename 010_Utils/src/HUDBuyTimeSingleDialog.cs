/*
 * Offers a one-step purchase of extra battle time when the time-limit lose condition fires.
 * OnStart hides the dialog and subscribes LoseAlert to the game-lose alert. LoseAlert locks the
 * game, stores the campaign's price, currency and seconds, and shows the dialog. BuyPress charges
 * the stored cost and, on success, lowers the time counter; ClosePress unlocks the game and
 * rechecks the end state. If the charge fails, the dialog reappears once the currency-pack
 * purchase flow reports that it has finished.
 */
using System;
using UnityEngine;

public class HUDBuyTimeSingleDialog : UIDialogBase
{
	[SerializeField]
	private TextUtils.TextTokenManager tokenMngr;

	public UICurrency currencyField;

	private bool buyPressed;

	private bool isBuyCurrencyPackShowed;

	private int extraTime;

	private Money.InternalType moneyType;

	private int cost;

	protected override void OnStart()
	{
		base.OnStart();
		base.gameObject.SetActive(false);
		BattleControllers.GameLoseAlert.Subscribe(new WeakDelegate._Delegate(this.LoseAlert));
	}

	protected override void OnWindowDestroy()
	{
		// Skips unsubscribing when BattleControllers is not initialised.
		if (BattleControllers.IsInited())
		{
			BattleControllers.GameLoseAlert.UnSubscribe(new WeakDelegate._Delegate(this.LoseAlert));
		}
	}

	public void BuyPress()
	{
		base.CloseWindow();
		HCPlayerProfileMoney profileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
		if (profileComponent == null)
		{
			return;
		}
		// A false result means the cost could not be charged, and the game stays locked while the
		// currency dialog is open.
		bool flag = profileComponent.ChangeMoney(this.moneyType, -this.cost, true, true, true, true);
		if (!flag)
		{
			EventManager.Subsribe(GlobalEvents.BuyCurrencyPackFinished, new Action<object>(this.OnBuyCurrencyPackFinished));
			EventManager.SendEvent(GlobalEvents.UIShowBuyCurrencyDialog);
		}
		else
		{
			// Lowers the time-limit condition's timeCounter by extraTime, for example by 30 when
			// the campaign grants 30 seconds. The game is unlocked and rechecked only when this
			// succeeds.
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
		// Offers time only for campaigns that allow it, and only when the time-limit condition is
		// the one that holds.
		if (activeCampaign != null && activeCampaign.CanBuyTime)
		{
			if (BattleControllers.GetGameConditionsController().CheckCondition<GCTimeLimitLose>())
			{
				BattleControllers.LockGame();
				this.currencyField.SetMoney(activeCampaign.MoneyType, activeCampaign.CostTime);
				this.moneyType = activeCampaign.MoneyType;
				this.cost = activeCampaign.CostTime;
				this.extraTime = activeCampaign.TimeInSeconds;
				if (this.tokenMngr != null)
				{
					this.tokenMngr.SetToken("%time%", this.extraTime);
				}
				base.gameObject.SetActive(true);
				DebugExtension.Log(string.Format("Extra Time : {0}", this.extraTime));
			}
		}
	}

	private void OnBuyCurrencyPackFinished(object param)
	{
		// Removes itself before reopening the dialog, so later pack purchases don't reopen it.
		EventManager.Unsubsribe(GlobalEvents.BuyCurrencyPackFinished, new Action<object>(this.OnBuyCurrencyPackFinished));
		base.gameObject.SetActive(true);
	}
}
