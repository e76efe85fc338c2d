/*
 * Dialog whose Press handler only closes it through the base class's CloseWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterNeedCloseDialog : UIDialogBase
{
	void Start ()
	{
	}

	void Update ()
	{
	}

	public void Press()
	{
		CloseWindow();
	}
}
