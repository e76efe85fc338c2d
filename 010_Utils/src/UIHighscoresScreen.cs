/*
 * Leaderboard screen. When shown with the main social network active, it requests scores using the
 * player's local total of kill and win scores, together with the user's info. Results arrive later
 * through observers subscribed in OnAwake. OnScoresReceived reuses table rows, adds rows up to
 * RecordsMaxCount and destroys leftovers. Changing the filter re-highlights the buttons and
 * requests scores again.
 */
using static SocialNetwork;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UIHighscoresScreen : UIDialogBase
{
	public enum FilterType
	{
		Friends,
		AllTime,
		Monthly,
		Daily
	}

	[SerializeField]
	private GameObject filterButtonsContainer;

	[SerializeField]
	private GameObject tableEntriesContainer;

	[SerializeField]
	private Text playerName;

	[SerializeField]
	private Text playerScoresText;

	[SerializeField]
	private Text playerPositionText;

	[SerializeField]
	private GameObject tableEntryPrefab;

	/// <summary>
	/// The screen starts on the all-time filter.
	/// </summary>
	private FilterType filterType = FilterType.AllTime;

	protected override void OnAwake()
	{
		SocialNetworksManager.Instance.ScoresReceivedObserver.Subscribe(OnScoresReceived);
		SocialNetworksManager.Instance.UserInfoObserver.Subscribe(ReceiveUserData);
	}

	protected override void OnWindowDestroy()
	{
		base.OnWindowDestroy();
		// The instance is checked before unsubscribing, so teardown doesn't touch a manager that
		// is gone.
		if (SocialNetworksManager.Instance != null)
		{
			SocialNetworksManager.Instance.ScoresReceivedObserver.UnSubscribe(OnScoresReceived);
			SocialNetworksManager.Instance.UserInfoObserver.UnSubscribe(ReceiveUserData);
		}
	}

	protected override void OnStart()
	{
		// Shows "--" until a score entry flagged as the user's arrives.
		playerPositionText.text = "--";
		UpdateFilters();
		playerScoresText.text = GetTotalScores().ToString();
		base.OnStart();
	}

	protected override void OnShow()
	{
		base.OnShow();
		if (SocialNetworksManager.Instance.IsNetworkActive(SocialNetworksManager.Instance.MainNetwork))
		{
			RequestScores();
		}
		else
		{
			// Without the main network the screen closes at once and asks the player to log in.
			CloseWindow();
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_LOGIN_IS_NEEDED", 1, null, true, null);
		}
	}

	public void SetFilter(FilterType filterType)
	{
		// Picking the filter that is already selected sends no new request.
		if (this.filterType != filterType)
		{
			this.filterType = filterType;
			UpdateFilters();
			RequestScores();
		}
	}

	private void UpdateFilters()
	{
		Transform transform = filterButtonsContainer.transform;
		for (int i = 0; i < transform.childCount; i++)
		{
			UIHighscoresFilter component = transform.GetChild(i).GetComponent<UIHighscoresFilter>();
			if (component != null)
			{
				component.Select(component.FilterType == filterType);
			}
		}
	}

	private void RequestScores()
	{
		SocialNetworksManager.Instance.RequestScores(GetTotalScores());
		SocialNetworksManager.Instance.GetUserInfo(SocialNetworksManager.GetMainNetwork());
	}

	private void OnScoresReceived(ScoresEntry[] scores)
	{
		List<GameObject> list = new List<GameObject>();
		Transform transform = tableEntriesContainer.transform;
		ScoresEntry[] array = scores;
		foreach (ScoresEntry scoresEntry in array)
		{
			// If several entries are flagged as the user's, the last one sets the text; if none
			// is, the text is left unchanged.
			if (scoresEntry.scoreOfUser)
			{
				playerPositionText.text = scoresEntry.position.ToString();
			}
		}
		int i;
		for (i = 0; i < scores.Length && i < ApplicationSettings.RecordsMaxCount; i++)
		{
			// Rows are reused by index and added only past the existing count. For example, with
			// 12 scores, a RecordsMaxCount of 10 and 15 rows, rows 0 to 9 are set and rows 10 to
			// 14 are destroyed.
			UIHighscoresTableEntry uIHighscoresTableEntry = (i >= transform.childCount) ? AddEntry() : GetEntry(i);
			uIHighscoresTableEntry.Set(scores[i].position.ToString(), scores[i].name, scores[i].score);
		}
		for (; i < transform.childCount; i++)
		{
			list.Add(transform.GetChild(i).gameObject);
		}
		for (i = 0; i < list.Count; i++)
		{
			// Destroy takes effect at the end of the frame, so the rows stay children until then.
			UnityEngine.Object.Destroy(list[i]);
		}
		list.Clear();
	}

	private UIHighscoresTableEntry AddEntry()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(tableEntryPrefab);
		RectTransform component = gameObject.GetComponent<RectTransform>();
		// Passing false keeps the prefab's local layout values instead of its world position.
		component.SetParent(tableEntriesContainer.transform, false);
		return gameObject.GetComponent<UIHighscoresTableEntry>();
	}

	private UIHighscoresTableEntry GetEntry(int index)
	{
		return tableEntriesContainer.transform.GetChild(index).GetComponent<UIHighscoresTableEntry>();
	}

	private int GetTotalScores()
	{
		HCPlayerProfileStatistics profileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileStatistics>();
		return profileComponent.ScoresForKills + profileComponent.ScoresForWins;
	}

	private void ReceiveUserData(SocialNetwork.Type networkType, List<SocialNetworkUserInfo> info)
	{
		// Only the first info entry from the main network sets the name.
		if (networkType == SocialNetworksManager.GetMainNetwork() && info.Count > 0)
		{
			playerName.text = info[0].name;
		}
	}
}
