/*
 * On each animation start, turns the controller's current unavailability reasons into events. For
 * NotEnoughMoney and IncorrectPhase, the activate event is sent when the reason is in
 * controller.reasons, and the deactivate event when it is not. Other enum values send nothing. The
 * four event fields are serialized so each instance can send different events.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class HudBlinkingMaster : MonoBehaviour
{
	[SerializeField]
	private CardAvailableController controller;

	[SerializeField]
	public GlobalEvents onMoneyErrorActivate = GlobalEvents.MoneyErrorActivate;

	[SerializeField]
	public GlobalEvents onMoneyErrorDeactivate = GlobalEvents.MoneyErrorDeactivate;

	[SerializeField]
	public GlobalEvents onPhaseErrorActivate = GlobalEvents.PhaseErrorActivate;

	[SerializeField]
	public GlobalEvents onPhaseErrorDeactivate = GlobalEvents.PhaseErrorDeactivate;

	public void onAnimationStart()
	{
		foreach (object obj in Enum.GetValues(typeof(CardUnavaliableReson)))
		{
			CardUnavaliableReson cardUnavaliableReson = (CardUnavaliableReson)obj;
			// Example: reasons holding only NotEnoughMoney sends onMoneyErrorActivate and
			// onPhaseErrorDeactivate.
			if (Array.IndexOf<CardUnavaliableReson>(this.controller.reasons, cardUnavaliableReson) >= 0)
			{
				CardUnavaliableReson cardUnavaliableReson2 = cardUnavaliableReson;
				if (cardUnavaliableReson2 != CardUnavaliableReson.NotEnoughMoney)
				{
					if (cardUnavaliableReson2 == CardUnavaliableReson.IncorrectPhase)
					{
						EventManager.SendEvent(this.onPhaseErrorActivate);
					}
				}
				else
				{
					EventManager.SendEvent(this.onMoneyErrorActivate);
				}
			}
			else
			{
				CardUnavaliableReson cardUnavaliableReson3 = cardUnavaliableReson;
				if (cardUnavaliableReson3 != CardUnavaliableReson.NotEnoughMoney)
				{
					if (cardUnavaliableReson3 == CardUnavaliableReson.IncorrectPhase)
					{
						EventManager.SendEvent(this.onPhaseErrorDeactivate);
					}
				}
				else
				{
					EventManager.SendEvent(this.onMoneyErrorDeactivate);
				}
			}
		}
	}
}
