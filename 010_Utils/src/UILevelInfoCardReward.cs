/*
 * Lists the card rewards of the selected level's first opened match each time the dialog opens.
 * OnShow clears the panel. For each card reward it then either shows a random-card notice with the
 * scroll buttons disabled, or creates one card entry per card ID and passes this dialog to each
 * entry through Init. A big-card view is created once in Awake under bigCardRoot, and
 * DoubleClickDetect forwards a position and card ID to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILevelInfoCardReward : UIDialogBase
{
	[SerializeField]
	private RectTransform m_cardsPanel;

	[SerializeField]
	private RectTransform m_randomCardText;

	[SerializeField]
	private GameObject m_cardPrefab;

	[SerializeField]
	private Button scrollLeftButton;

	[SerializeField]
	private Button scrollRightButton;

	[SerializeField]
	private GameObject bigCardRoot;

	[SerializeField]
	private UILibraryShowBigCard bigCardDialogPrefab;

	private UILibraryShowBigCard bigCardDialog;

	private void Awake()
	{
		this.bigCardDialog = UIUtils.CreateUIElementFromPrefab(this.bigCardDialogPrefab.gameObject, this.bigCardRoot, string.Empty).GetComponent<UILibraryShowBigCard>();
	}

	protected override void OnShow()
	{
		// DestroyImmediate is needed here. Destroy is deferred to the end of the frame, so the
		// child count would not drop and the loop would never end.
		while (this.m_cardsPanel.transform.GetChildCount() != 0)
		{
			UnityEngine.Object.DestroyImmediate(this.m_cardsPanel.transform.GetChild(0).gameObject);
		}
		LevelDescriptor selectedLevel = SingletonMonoBehaviour<CampaignsController>.Instance.getActiveCampaign().getSelectedLevel();
		if (selectedLevel == null)
		{
			return;
		}
		LevelMatch levelMatch;
		selectedLevel.GetFirstOpenedMatch(out levelMatch);
		List<RewardBase> rewards = levelMatch.rewards;
		using (List<RewardBase>.Enumerator enumerator = rewards.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				RewardBase current = enumerator.Current;
				RewardCard rewardCard = current as RewardCard;
				if (rewardCard != null)
				{
					// When there are several card rewards, the last one decides whether the panel
					// or the notice stays visible. Entries from every non-random reward still pile
					// up in the panel.
					if (rewardCard.RandomCard)
					{
						this.m_cardsPanel.gameObject.SetActive(false);
						this.m_randomCardText.gameObject.SetActive(true);
						this.scrollRightButton.interactable = false;
						this.scrollLeftButton.interactable = false;
					}
					else
					{
						this.m_cardsPanel.gameObject.SetActive(true);
						this.m_randomCardText.gameObject.SetActive(false);
						this.scrollRightButton.interactable = true;
						this.scrollLeftButton.interactable = true;
						foreach (string current2 in rewardCard.CardIDs)
						{
							GameObject gameObject = UIUtils.CreateUIElementFromPrefab(this.m_cardPrefab, this.m_cardsPanel.gameObject, string.Empty);
							if (gameObject != null)
							{
								UILevelInfoCard component = gameObject.GetComponent<UILevelInfoCard>();
								if (component != null)
								{
									component.Init(this);
									component.SetCardId(current2);
								}
							}
						}
					}
				}
			}
		}
	}

	public void DoubleClickDetect(Vector3 coord, string CardId)
	{
		if (this.bigCardDialog != null)
		{
			this.bigCardDialog.ShowDialog(coord, CardId);
		}
	}
}
