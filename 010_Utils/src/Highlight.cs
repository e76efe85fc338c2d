/*
 * Container-bound highlight that CanDeactivate never ends, so it stays active until
 * DeactivateEffect is called.
 */
using UnityEngine;

public class Highlight : BaseObjectEffect {
	protected override void DoShow(bool show)
	{
		base.DoShow(show);
	}

	protected override bool CanDeactivate() {
		return false;
	}
}
