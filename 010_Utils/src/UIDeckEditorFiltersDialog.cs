/*
 * Copies UIDeckEditor's phase and type filters into toggles when shown, and on the close event
 * reads the toggles back, applies them, refilters the cards and closes. The editor is taken from
 * the parent GameObject in OnShow, so OnClose needs a prior show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class UIDeckEditorFiltersDialog : UIDialogBase
{
	/// <summary>
	/// Set in OnShow from the parent object.
	/// </summary>
	private UIDeckEditor m_deckDEditor;

	[SerializeField]
	private Toggle m_togglePhaseFilterOff;

	[SerializeField]
	private Toggle[] m_togglePhaseFilters;

	[SerializeField]
	private Toggle m_toggleTypeFilterOff;

	[SerializeField]
	private Toggle[] m_toggleTypeFilters;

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
		// The index of the first toggle that is on becomes the phase, counted from 1. If none is
		// on, phaseIndex equals the array length, giving Length + 1.
		if (this.m_togglePhaseFilterOff.isOn)
		{
			this.m_deckDEditor.DisablePhaseFilter();
		}
		else
		{
			int phaseIndex = 0;
			for (phaseIndex = 0; phaseIndex < this.m_togglePhaseFilters.Length && !this.m_togglePhaseFilters[phaseIndex].isOn; phaseIndex++)
			{
			}
			this.m_deckDEditor.EnablePhaseFilter(phaseIndex + 1);
		}
		if (this.m_toggleTypeFilterOff.isOn)
		{
			this.m_deckDEditor.DisableTypeFilter();
		}
		else
		{
			int typeIndex = 0;
			for (typeIndex = 0; typeIndex < this.m_toggleTypeFilters.Length && !this.m_toggleTypeFilters[typeIndex].isOn; typeIndex++)
			{
			}
			// Type toggles map to the enum's integer values starting from 0, unlike phases, which
			// count from 1.
			this.m_deckDEditor.EnableTypeFilter((CardDescription.Type)typeIndex);
		}
		// Filters are applied before the dialog closes, so the editor's cards update right away.
		this.m_deckDEditor.FilterCards();
		this.CloseWindow();
	}

	protected override void OnShow()
	{
		base.OnShow();
		this.m_deckDEditor = base.gameObject.transform.parent.GetComponent<UIDeckEditor>();
		int phaseNum = -1;
		bool phaseFilter = this.m_deckDEditor.GetPhaseFilter(out phaseNum);
		if (phaseFilter)
		{
			// Phases count from 1, so phase n selects toggle n - 1. The type toggles below are
			// indexed from 0.
			this.m_togglePhaseFilters[phaseNum - 1].isOn = true;
		}
		else
		{
			this.m_togglePhaseFilterOff.isOn = true;
		}
		int typeNum = -1;
		bool typeFilter = this.m_deckDEditor.GetTypeFilter(out typeNum);
		if (typeFilter)
		{
			this.m_toggleTypeFilters[typeNum].isOn = true;
		}
		else
		{
			this.m_toggleTypeFilterOff.isOn = true;
		}
	}
}
