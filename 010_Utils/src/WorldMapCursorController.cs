/*
 * Makes a world map point selectable, with one point selected at a time through a static reference
 * shared by all instances. Selecting updates the campaign's selected level and the parent
 * UIWorldMap's ActivePoint, and fires optional animator triggers.
 */
using UnityEngine;

public class WorldMapCursorController : MonoBehaviour
{
	public string onSelectedTrigger = string.Empty;

	public string onDeselectedTrigger = string.Empty;

	private Animator animator;

	/// <summary>
	/// Unity's overloaded equality treats a destroyed object as null, so a point destroyed by
	/// UpdateLevels no longer counts as selected.
	/// </summary>
	private static GameObject currentSelection = null;

	private void Start()
	{
		animator = ((Component)this).gameObject.GetComponent<Animator>();
		LevelDescriptor selectedLevel = CampaignsController.Instance.getActiveCampaign().getSelectedLevel();
		// Selects itself only when it is the campaign's selected level, its locationType is 0 and
		// the campaign is unlocked.
		if (((Object)selectedLevel).name == ((Object)this).name && (int)selectedLevel.locationType == 0 && !CampaignsController.Instance.getActiveCampaign().isLocked)
		{
			SelectMe();
		}
	}

	public void SelectMe()
	{
		if (CampaignsController.Instance.getActiveCampaign().isLocked)
		{
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_CAMPAIGN_IS_LOCKED", UIMessageBox.BtnOk);
			return;
		}
		if ((Object)currentSelection != (Object)null)
		{
			currentSelection.GetComponent<WorldMapCursorController>().UnSelectMe();
		}
		currentSelection = ((Component)this).gameObject;
		// The parent must carry a UIWorldMap. By the time ActivePoint unselects the old point,
		// currentSelection already refers to this one, so that call changes nothing.
		CampaignsController.Instance.getActiveCampaign().selectLevel(((Object)((Component)this).gameObject).name);
		((Component)((Component)this).transform.parent).gameObject.GetComponent<UIWorldMap>().ActivePoint = this;
		if (!((Object)animator == (Object)null) && onSelectedTrigger.Length > 0)
		{
			animator.SetTrigger(onSelectedTrigger);
		}
	}

	/// <summary>
	/// Acts only on the current selection; any other point ignores the call.
	/// </summary>
	public void UnSelectMe()
	{
		if (((Object)((Component)this).gameObject).Equals((object)currentSelection))
		{
			currentSelection = null;
			if (!((Object)animator == (Object)null) && onDeselectedTrigger.Length > 0)
			{
				animator.SetTrigger(onDeselectedTrigger);
			}
		}
	}
}
