using System;
using UnityEngine;
using UnityEngine.UI;
public class UIDeckEditorFiltersDialog : UIDialogBase
{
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

	private void OnDestroy()
	{
		EventManager.Unsubsribe(GlobalEvents.DeckEditorFilterDialogClose, new Action<object>(this.OnClose));
	}

	private void OnClose(object param)
	{
		// The index of the first toggle that is on becomes the phase, counted from 1. If none is
		// on, num equals the array length, giving Length + 1.
		if (this.m_togglePhaseFilterOff.isOn)
		{
			this.m_deckDEditor.DisablePhaseFilter();
		}
		else
		{
			int num = 0;
			for (num = 0; num < this.m_togglePhaseFilters.Length && !this.m_togglePhaseFilters[num].isOn; num++)
			{
			}
			this.m_deckDEditor.EnablePhaseFilter(num + 1);
		}
		if (this.m_toggleTypeFilterOff.isOn)
		{
			this.m_deckDEditor.DisableTypeFilter();
		}
		else
		{
			int num2 = 0;
			for (num2 = 0; num2 < this.m_toggleTypeFilters.Length && !this.m_toggleTypeFilters[num2].isOn; num2++)
			{
			}
			// Type toggles are indexed by the Type enum value, counted from 0.
			this.m_deckDEditor.EnableTypeFilter((CardDescription.Type)num2);
		}
		this.m_deckDEditor.FilterCards();
		this.CloseWindow();
	}

	protected override void OnShow()
	{
		base.OnShow();
		// The deck editor is expected to be the parent of this dialog.
		this.m_deckDEditor = base.gameObject.transform.parent.GetComponent<UIDeckEditor>();
		int phaseNum = -1;
		bool phaseFilter = this.m_deckDEditor.GetPhaseFilter(out phaseNum);
		if (phaseFilter)
		{
			// Phases are stored counting from 1, and toggles are indexed from 0.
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
