/*
 * Manages a panel of modifier icons, each a child of iconsPanel built from iconPrefab and found by
 * its ModDescriptor reference. Adding, finding, removing and clearing icons all work by walking
 * those children. The panel opens and closes by tweening its Y scale between 0.01 and 1 over 0.2
 * seconds. isSwitching rejects a second request while a tween runs, and isVisible changes only
 * when a tween completes, when the caller's callback is given the new state.
 */
using System;
using UnityEngine;

public class HUDUnitModifiersList : MonoBehaviour
{
	[SerializeField]
	private RectTransform iconsPanel;

	[SerializeField]
	private GameObject iconPrefab;

	private bool isVisible;

	private bool isSwitching;

	/// <summary>
	/// When true, Awake deactivates the panel so it starts closed.
	/// </summary>
	[SerializeField]
	private bool initiallyHidden = true;

	private float closeScaleValue = 0.01f;

	private float animationTime = 0.2f;

	public bool IsSwitching
	{
		get
		{
			return this.isSwitching;
		}
	}

	public bool IsVisible
	{
		get
		{
			return this.isVisible;
		}
	}

	public float SwitchAnimationTime
	{
		get
		{
			return this.animationTime;
		}
	}

	private void Awake()
	{
		if (this.initiallyHidden)
		{
			this.isVisible = false;
			base.gameObject.SetActive(false);
		}
		else
		{
			this.isVisible = true;
		}
	}

	public void ClearList()
	{
		// Walks backwards because DestroyImmediate removes the child at once, shifting later
		// indices.
		for (int i = this.iconsPanel.transform.childCount - 1; i >= 0; i--)
		{
			Transform transform = this.iconsPanel.transform.GetChild(i);
			UnityEngine.Object.DestroyImmediate(transform.gameObject);
		}
	}

	public void AddItem(ParamModificator.HCModDesc mod, Player player)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.iconPrefab);
		HudModifierIcon component = gameObject.GetComponent<HudModifierIcon>();
		component.SetCard(mod, player);
		gameObject.transform.SetParent(this.iconsPanel.transform);
		// Resets scale after parenting, because SetParent keeps the world transform by default.
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	public bool TryRemoveItem(ParamModificator.HCModDesc mod, HudModifierIcon activeIcon, out bool isRemovingActive)
	{
		isRemovingActive = false;
		foreach (object obj in this.iconsPanel.transform)
		{
			Transform transform = (Transform)obj;
			HudModifierIcon component = transform.gameObject.GetComponent<HudModifierIcon>();
			// Matches by reference, so a different descriptor with equal contents is not found.
			if (component != null && (object)component.ModDescriptor == (object)mod)
			{
				if (component == activeIcon)
				{
					isRemovingActive = true;
				}
				UnityEngine.Object.DestroyImmediate(component.gameObject);
				// Removes only the first match and stops before iterating over the changed
				// children.
				return true;
			}
		}
		return false;
	}

	public HudModifierIcon FindIconByDescriptor(ParamModificator.HCModDesc mod)
	{
		foreach (object obj in this.iconsPanel.transform)
		{
			Transform transform = (Transform)obj;
			HudModifierIcon component = transform.gameObject.GetComponent<HudModifierIcon>();
			if (component != null && (object)component.ModDescriptor == (object)mod)
			{
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns false while a switch is underway. Otherwise it returns true and runs the callback
	/// once the panel is fully shown, even if it was already visible.
	/// </summary>
	public bool ShowPanel(HUDUnitModifiersList.PaneVisibilityChanged onVisibiltyChanged)
	{
		if (this.isSwitching)
		{
			return false;
		}
		this.isSwitching = true;
		base.gameObject.SetActive(true);
		// Starts nearly flat so the tween grows the panel out of a line.
		base.gameObject.transform.localScale = new Vector3(1f, this.closeScaleValue, 1f);
		LTDescr ltdescr = LeanTween.scaleY(base.gameObject, 1f, this.animationTime);
		ltdescr.setOnComplete(delegate()
		{
			this.isSwitching = false;
			this.isVisible = true;
			onVisibiltyChanged(base.gameObject, true);
		});
		return true;
	}

	public bool HidePanel(HUDUnitModifiersList.PaneVisibilityChanged onVisibiltyChanged)
	{
		if (this.isSwitching)
		{
			return false;
		}
		if (!this.isVisible)
		{
			// Already hidden counts as success, but the callback is not called.
			return true;
		}
		this.isSwitching = true;
		LTDescr ltdescr = LeanTween.scaleY(base.gameObject, this.closeScaleValue, this.animationTime);
		ltdescr.setOnComplete(delegate()
		{
			this.isSwitching = false;
			this.isVisible = false;
			base.gameObject.SetActive(false);
			onVisibiltyChanged(base.gameObject, false);
		});
		return true;
	}

	public bool HasIcon(HudModifierIcon icon)
	{
		foreach (object obj in this.iconsPanel.transform)
		{
			Transform transform = (Transform)obj;
			HudModifierIcon component = transform.gameObject.GetComponent<HudModifierIcon>();
			if (component != null && component == icon)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsEmpty
	{
		get
		{
			return this.iconsPanel.transform.GetChildCount() == 0;
		}
	}

	public delegate void PaneVisibilityChanged(GameObject panel, bool visible);
}
