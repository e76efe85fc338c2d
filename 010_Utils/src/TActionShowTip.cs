/*
 * Tutorial action that shows or hides the tutorial tip through TutorialManager. Showing applies
 * the text id, OK-button flag, alignment with offsets and back-click setting before it calls
 * ShowTip(true).
 */
using UnityEngine;

public class TActionShowTip : TutorialActionBase
{
	private enum ShowAction
	{
		Show,
		Hide
	}
	
	[SerializeField] private ShowAction tipAction;
	[SerializeField] private string tipTextId;
	[SerializeField]private bool enableOkButton;
	[SerializeField] private UITutorialTip.HorizontalAlignment tipHorizontalAlignment;
	[SerializeField] private UITutorialTip.VerticalAlignment tipVerticalAlignment;
	[SerializeField] private float tipGorizontalOffset;
	[SerializeField] private float tipVerticalOffset;
	[SerializeField] private bool allowBackSheldClicks;

	public override void Execute ()
	{
		// If a tip is already visible, a Show action does nothing, so its text and layout are not
		// replaced.
		if(tipAction == ShowAction.Show && !TutorialManager.Instance.IsTipVisible())
		{
			TutorialManager.Instance.SetTipText(tipTextId);
			TutorialManager.Instance.EnableOkButtonForTip(enableOkButton);
			TutorialManager.Instance.SetTipAlignment(tipHorizontalAlignment, tipVerticalAlignment, tipGorizontalOffset, tipVerticalOffset);
			TutorialManager.Instance.EnableBackSheldClicks(allowBackSheldClicks);
			TutorialManager.Instance.ShowTip(true);
		}
		
		// A Hide action only calls ShowTip(false) when a tip is visible.
		if(tipAction == ShowAction.Hide && TutorialManager.Instance.IsTipVisible())
		{
			TutorialManager.Instance.ShowTip(false);
		}
	}
}
