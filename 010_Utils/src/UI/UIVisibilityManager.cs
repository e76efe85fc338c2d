using System.Linq;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Shows or hides every child UIVisibilityElement whose type is listed in the event's array.
	/// </summary>
	public class UIVisibilityManager : MonoBehaviour
	{
		private UIVisibilityElement[] elements;

		private void Awake()
		{
			// Includes inactive children, so hidden elements can be shown again. Elements added
			// later are not found.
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
			// The parameter must be a UIVisibilityElementType array; anything else makes Contains
			// throw.
			UIVisibilityElementType[] array = param as UIVisibilityElementType[];
			UIVisibilityElement[] array2 = elements;
			foreach (UIVisibilityElement uIVisibilityElement in array2)
			{
				if (array.Contains(uIVisibilityElement.Type))
				{
					uIVisibilityElement.Hide();
				}
			}
		}

		private void OnShowUIElements(object param)
		{
			UIVisibilityElementType[] array = param as UIVisibilityElementType[];
			UIVisibilityElement[] array2 = elements;
			foreach (UIVisibilityElement uIVisibilityElement in array2)
			{
				if (array.Contains(uIVisibilityElement.Type))
				{
					uIVisibilityElement.Show();
				}
			}
		}
	}
}
