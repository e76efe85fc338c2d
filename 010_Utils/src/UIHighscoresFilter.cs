/*
 * One filter button of a highscores screen. A click asks the parent screen to apply this filter,
 * and Select switches the image between the selected colour and the colour it had at Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIHighscoresFilter : MonoBehaviour
{
	[SerializeField] private UIHighscoresScreen.FilterType filterType;
	[SerializeField] private Image managedGraphics;
	[SerializeField] private Color selectedColor;
	private Color unselectedColor;

	/// <summary>
	/// Held weakly, so ParentScreen returns null once the screen has been garbage collected or if
	/// no parent screen was found.
	/// </summary>
	private WeakReference parentScreenPtr;

	public UIHighscoresScreen.FilterType FilterType
	{
		get
		{
			return filterType;
		}
	}

	private UIHighscoresScreen ParentScreen
	{
		get
		{
			return parentScreenPtr.Target as UIHighscoresScreen;
		}
	}

	private void Awake()
	{
		parentScreenPtr = new WeakReference(GetComponentInParent<UIHighscoresScreen>());
		unselectedColor = managedGraphics.color;
	}

	public void OnClick()
	{
		ParentScreen.SetFilter(filterType);
	}

	public void Select(bool select)
	{
		managedGraphics.color = select ? selectedColor : unselectedColor;
	}
}
