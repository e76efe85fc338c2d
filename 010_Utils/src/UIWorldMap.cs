/*
 * Builds the world map for the active campaign. Start picks the campaign from the level-load
 * parameters and the campaign name saved in the player profile. It then creates the minimap
 * marker, hands it to the CampaignChanger on the same object, and calls UpdateLevels. UpdateLevels
 * rebuilds one point per level, sets the background and the minimap, and selects a level. The
 * points' WorldMapCursorController instances report back through ActivePoint.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWorldMap : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_mapPointPrefab;

	[SerializeField]
	private TextUtils.TextLocalization m_levelNameText;

	[SerializeField]
	private Text m_levelCostText;

	[SerializeField]
	private Text m_energyAmountText;

	[SerializeField]
	private RectTransform minimap;

	public GameObject MinimapMarker;

	private WorldMapCursorController m_activePoint;

	/// <summary>
	/// Assigning a different point unselects the previous one. Assigning the same point, or the
	/// first point, unselects nothing.
	/// </summary>
	public WorldMapCursorController ActivePoint
	{
		get
		{
			return m_activePoint;
		}
		set
		{
			if ((Object)m_activePoint != (Object)null && (Object)m_activePoint != (Object)value)
			{
				m_activePoint.UnSelectMe();
			}
			m_activePoint = value;
		}
	}

	/// <summary>
	/// Searches direct children only. Returns null when no child has that name, or when the
	/// matching child lacks the component.
	/// </summary>
	public WorldMapCursorController FindPointByName(string name)
	{
		foreach (Transform item in ((Component)this).transform)
		{
			if (((Object)((Component)item).gameObject).name == name)
			{
				return ((Component)item).gameObject.GetComponent<WorldMapCursorController>();
			}
		}
		return null;
	}

	private void Start()
	{
		// Parameters are separated by ';'. Part 0 is a campaign index, part 1 a campaign prefab
		// name and part 2 a level name to select. Empty parameters still give a one-element array.
		string[] array = GlobalControllers.Instance.LevelLoadController.Parameters.Split(new char[1]
		{
			';'
		});
		HCPlayerProfileLocalProperties profileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
		// A saved campaign name takes priority. The parameter index is used, and then saved, only
		// when no name is saved; array[0] must parse as an int.
		if (GlobalControllers.Instance.LevelLoadController.Parameters != string.Empty && profileComponent != null && profileComponent.GetProperty("CurrentCampaignName", null) == null)
		{
			int campaignIndex = int.Parse(array[0]);
			CampaignsController.Instance.setActiveCampaign(campaignIndex);
			profileComponent.SetProperty("CurrentCampaignName", ((Object)CampaignsController.Instance.getActiveCampaign()).name);
		}
		else if (profileComponent != null)
		{
			string property = profileComponent.GetProperty("CurrentCampaignName", null);
			if (property != null)
			{
				int campaignIndexByPrefabName = CampaignsController.Instance.GetCampaignIndexByPrefabName(property);
				// The saved name matches no campaign, so Start falls back to the parameter index,
				// or to 0 when parameters are empty, and overwrites the saved name.
				if (campaignIndexByPrefabName < 0)
				{
					int index = 0;
					if (GlobalControllers.Instance.LevelLoadController.Parameters != string.Empty)
					{
						index = int.Parse(array[0]);
					}
					CampaignsController.Instance.setActiveCampaign(index);
					profileComponent.SetProperty("CurrentCampaignName", ((Object)CampaignsController.Instance.getActiveCampaign()).name);
				}
				else
				{
					// A campaign name in the parameters that names a campaign overrides the saved
					// campaign for this visit without being saved.
					if (array.Length > 1)
					{
						int parameterIndex = CampaignsController.Instance.GetCampaignIndexByPrefabName(array[1]);
						if (parameterIndex >= 0)
						{
							campaignIndexByPrefabName = parameterIndex;
						}
					}
					CampaignsController.Instance.setActiveCampaign(campaignIndexByPrefabName);
				}
			}
		}
		m_levelNameText.TextID = CampaignsController.Instance.getActiveCampaign().campaignName;
		LevelSequenceDescriptor activeCampaign = CampaignsController.Instance.getActiveCampaign();
		// The marker is parented under the minimap, and CampaignChanger moves this same object
		// when the campaign changes.
		GameObject markerObject = Object.Instantiate<GameObject>(this.MinimapMarker);
		((Object)markerObject).name = "MinimapMarker";
		markerObject.transform.parent = minimap;
		markerObject.transform.GetComponent<RectTransform>().anchoredPosition3D = activeCampaign.MinimapMarkerPosition;
		markerObject.transform.localScale = Vector3.one;
		GetComponent<CampaignChanger>().SetMarker(markerObject);
		// A level name is selected only when the parameters have a third part.
		UpdateLevels((array.Length <= 2) ? null : array[2]);
	}

	/// <summary>
	/// Called from Start and by CampaignChanger after each campaign switch.
	/// </summary>
	public void UpdateLevels(string selectLevelName = null)
	{
		LevelSequenceDescriptor activeCampaign = CampaignsController.Instance.getActiveCampaign();
		LevelDescriptor[] allLevels = activeCampaign.getAllLevels();
		WorldMapCursorController[] componentsInChildren = GetComponentsInChildren<WorldMapCursorController>();
		foreach (WorldMapCursorController cursor in componentsInChildren)
		{
			// Object.Destroy takes effect at the end of the frame, so the old points remain
			// children until then.
			Object.Destroy((Object)((Component)cursor).gameObject);
		}
		LevelDescriptor[] array = allLevels;
		foreach (LevelDescriptor level in array)
		{
			GameObject point;
			if (level.MapMarkerOverride)
			{
				point = Object.Instantiate(level.MapMarker);
			}
			else
			{
				point = Object.Instantiate(((Component)m_mapPointPrefab).gameObject);
			}
			((Object)point).name = ((Object)level).name;
			point.transform.SetParent(((Component)this).gameObject.transform);
			point.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			point.transform.localPosition = ((Component)level).transform.localPosition;
		}
		((Component)this).GetComponent<Image>().sprite = activeCampaign.WorldMapBack;
		minimap.anchoredPosition3D = activeCampaign.MinimapPosition;
		// With no name given, the last opened level is selected, or the selection is cleared if
		// that fails. A given name is selected, and the level info is requested through
		// UIShowLevelInfo.
		if (selectLevelName == null)
		{
			if (!CampaignsController.Instance.getActiveCampaign().SelectLastOpenedLevel())
			{
				CampaignsController.Instance.getActiveCampaign().DeselectSelected();
			}
		}
		else
		{
			CampaignsController.Instance.getActiveCampaign().selectLevel(selectLevelName);
			EventManager.SendEvent(GlobalEvents.UIShowLevelInfo);
		}
	}

	/// <summary>
	/// The same selection fallback that UpdateLevels uses when no level name is given.
	/// </summary>
	private void UpdateSelectedLevelInfo()
	{
		if (!CampaignsController.Instance.getActiveCampaign().SelectLastOpenedLevel())
		{
			CampaignsController.Instance.getActiveCampaign().DeselectSelected();
		}
	}
}
