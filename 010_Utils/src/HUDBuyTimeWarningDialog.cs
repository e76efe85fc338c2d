/*
 * Shows a warning before the time purchase. On the time-limit lose it locks the game, fills in the
 * price and seconds, and appears. It also subscribes the paired HudBuyTimeDialog's LoseAlert to
 * the same alert, so that dialog already holds its price when OnBuyClicked activates it. Declining
 * unlocks the game and rechecks whether it has ended.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HUDBuyTimeWarningDialog : UIDialogBase
{
	[SerializeField]
	private HudBuyTimeDialog buyTimeAcceptableDialog;

	[SerializeField]
	private TextUtils.TextTokenManager tokenMngr;

	[SerializeField]
	private Text priceText;

	protected override void OnStart()
	{
		base.OnStart();
		base.gameObject.SetActive(false);
		BattleControllers.GameLoseAlert.Subscribe(new WeakDelegate._Delegate(this.LoseAlert));
		BattleControllers.GameLoseAlert.Subscribe(new WeakDelegate._Delegate(this.buyTimeAcceptableDialog.LoseAlert));
	}

	protected override void OnWindowDestroy()
	{
		if (BattleControllers.IsInited())
		{
			BattleControllers.GameLoseAlert.UnSubscribe(new WeakDelegate._Delegate(this.LoseAlert));
			BattleControllers.GameLoseAlert.UnSubscribe(new WeakDelegate._Delegate(this.buyTimeAcceptableDialog.LoseAlert));
		}
	}

	public void OnBuyClicked()
	{
		// The game stays locked here, and the buy dialog's own Buy or Close press unlocks it.
		this.buyTimeAcceptableDialog.gameObject.SetActive(true);
		base.CloseWindow();
	}

	public void OnCloseClicked()
	{
		base.CloseWindow();
		BattleControllers.UnlockGame();
		BattleControllers.RecheckGameEnd();
	}

	private void LoseAlert()
	{
		LevelSequenceDescriptor activeCampaign = SingletonMonoBehaviour<CampaignsController>.Instance.getActiveCampaign();
		if (activeCampaign != null && activeCampaign.CanBuyTime)
		{
			if (BattleControllers.GetGameConditionsController().CheckCondition<GCTimeLimitLose>())
			{
				BattleControllers.LockGame();
				this.priceText.text = activeCampaign.CostTime.ToString();
				if (this.tokenMngr != null)
				{
					this.tokenMngr.SetToken("%time%", activeCampaign.TimeInSeconds);
				}
				base.gameObject.SetActive(true);
			}
		}
	}
}
