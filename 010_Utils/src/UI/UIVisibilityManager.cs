/*
 * Hides or shows child UIVisibilityElement panels in response to the global hide and show events.
 * The children, inactive ones included, are collected once in Awake, so panels added later are not
 * affected. Each handler expects a UIVisibilityElementType array as its parameter and acts on
 * every element whose Type is in it.
 */
using System.Linq;
using UnityEngine;

namespace UI
{
	public class UIVisibilityManager : MonoBehaviour
	{
		private UIVisibilityElement[] elements;

		private void Awake()
		{
			elements = ((Component)this).GetComponentsInChildren<UIVisibilityElement>(true);
			EventManager.Subsribe(GlobalEvents.OnHideUIElements, OnHideUIElements);
			EventManager.Subsribe(GlobalEvents.OnShowUIElements, OnShowUIElements);
		}

		private void OnDestroy()
		{
			EventManager.Unsubsribe(GlobalEvents.OnHideUIElements, OnHideUIElements);
			EventManager.Unsubsribe(GlobalEvents.OnShowUIElements, OnShowUIElements);
		}

		private void OnHideUIElements(object param)
		{
			UIVisibilityElementType[] typesToHide = param as UIVisibilityElementType[];
			UIVisibilityElement[] allElements = elements;
			foreach (UIVisibilityElement uIVisibilityElement in allElements)
			{
				if (typesToHide.Contains(uIVisibilityElement.Type))
				{
					uIVisibilityElement.Hide();
				}
			}
		}

		private void OnShowUIElements(object param)
		{
			UIVisibilityElementType[] typesToShow = param as UIVisibilityElementType[];
			UIVisibilityElement[] allElements = elements;
			foreach (UIVisibilityElement uIVisibilityElement in allElements)
			{
				if (typesToShow.Contains(uIVisibilityElement.Type))
				{
					uIVisibilityElement.Show();
				}
			}
		}
	}
}
