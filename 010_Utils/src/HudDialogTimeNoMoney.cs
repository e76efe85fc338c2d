/*
 * Dialog starts hidden; on hide it unlocks the battle and rechecks game end.
 */
using TextUtils;

public class HudDialogTimeNoMoney : UIDialogBase
{
	protected override void OnStart()
	{
		base.OnStart();
		gameObject.SetActive( false );
	}

	protected override void OnHide()
	{
		BattleControllers.UnlockGame();
		BattleControllers.RecheckGameEnd();
	}
}
