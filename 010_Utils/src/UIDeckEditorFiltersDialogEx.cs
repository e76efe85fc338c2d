/*
 * Filter dialog for UIDeckEditorEx: on show it sets each toggle from the editor's current phase
 * and type modes, and SetPhaseFilter and SetTypeFilter push the toggle states back. Toggle index i
 * equals the enum's integer value, and the close event only closes the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class UIDeckEditorFiltersDialogEx : UIDialogBase
{
	private UIDeckEditorEx deckEditor;

	[SerializeField]
	private Toggle[] togglePhaseFilters;

	[SerializeField]
	private Toggle[] toggleTypeFilters;

	protected override void OnAwake()
	{
		EventManager.Subsribe(GlobalEvents.DeckEditorFilterDialogClose, new Action<object>(this.OnClose));
	}

	protected override void OnWindowDestroy()
	{
		EventManager.Unsubsribe(GlobalEvents.DeckEditorFilterDialogClose, new Action<object>(this.OnClose));
	}

	private void OnClose(object param)
	{
		this.CloseWindow();
	}

	protected override void OnShow()
	{
		base.OnShow();
		this.deckEditor = base.gameObject.transform.parent.GetComponent<UIDeckEditorEx>();
		// Without a UIDeckEditorEx on the parent, the toggles keep their earlier states.
		if (this.deckEditor != null)
		{
			int phaseFilterMode = (int)this.deckEditor.GetPhaseFilterMode();
			int typeFilterMode = (int)this.deckEditor.GetTypeFilterMode();
			for (int i = 0; i < this.togglePhaseFilters.Length; i++)
			{
				// At most one toggle ends up on; if the mode is outside the array's range, none
				// are.
				this.togglePhaseFilters[i].isOn = (phaseFilterMode == i);
			}
			for (int j = 0; j < this.toggleTypeFilters.Length; j++)
			{
				this.toggleTypeFilters[j].isOn = (typeFilterMode == j);
			}
		}
	}

	/// <summary>
	/// Calls the editor for each toggle that is on, so when several are on, the last one wins.
	/// </summary>
	public void SetPhaseFilter()
	{
		for (int i = 0; i < this.togglePhaseFilters.Length; i++)
		{
			if (this.togglePhaseFilters[i].isOn)
			{
				this.deckEditor.SetPhaseFilter((UIDeckEditorEx.PhaseFilter)i);
			}
		}
	}

	public void SetTypeFilter()
	{
		for (int i = 0; i < this.toggleTypeFilters.Length; i++)
		{
			if (this.toggleTypeFilters[i].isOn)
			{
				this.deckEditor.SetTypeFilter((UIDeckEditorEx.TypeFilter)i);
			}
		}
	}
}
