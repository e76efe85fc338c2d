/*
 * Drives a match progress display for a level: a slider, a next-match number label and reward
 * markers for the remaining matches. SetLevelInfo hides the whole object for replayable levels.
 * Otherwise it takes the match index from the current battle match or the first opened match, and
 * adds one after a win. It then either sets the slider directly or stores begin and end values for
 * StartAnimation to tween, so StartAnimation must follow SetLevelInfo.
 */
using System;
using System.Collections.Generic;
using TextUtils;
using UnityEngine;
using UnityEngine.UI;

public class UILevelMatchProgress : MonoBehaviour
{
	[SerializeField]
	private Slider levelNumProgressBar;

	[SerializeField]
	private TextTokenManager levelNumber;

	[SerializeField]
	private GameObject rewardPrefab;

	[SerializeField]
	private RectTransform rewardsPanel;

	[SerializeField]
	private float animTime;

	private float beginVal;

	private float endVal;

	public void SetLevelInfo(LevelDescriptor selectedLevel, bool animatable, bool isWinCurrent, bool inBattle = false)
	{
		if (selectedLevel.CanReplay)
		{
			base.gameObject.SetActive(false);
			return;
		}
		base.gameObject.SetActive(true);
		int matchNum = 0;
		LevelMatch levelMatch = null;
		// In battle, the current match's ID is used as the index instead of the first opened
		// match.
		if (inBattle)
		{
			matchNum = selectedLevel.getCurrentMatch().ID;
		}
		else
		{
			matchNum = selectedLevel.GetFirstOpenedMatch(out levelMatch);
		}
		if (isWinCurrent)
		{
			matchNum++;
		}
		// The label shows the next match number, capped at the count; with 3 matches, matchNum 1 shows
		// 2 and matchNum 3 shows 3.
		if (matchNum == selectedLevel.avaliableMatches.Count)
		{
			this.levelNumber.SetToken("%level_num%", matchNum);
		}
		else
		{
			this.levelNumber.SetToken("%level_num%", matchNum + 1);
		}
		// Each match takes an equal share of the slider. With 4 matches each share is 0.25, so a
		// non-animated matchNum of 3 sets 0.75.
		float matchShare = 1f / (float)selectedLevel.avaliableMatches.Count;
		if (!animatable)
		{
			float value = (float)matchNum * matchShare;
			this.levelNumProgressBar.value = value;
		}
		else
		{
			// Animated mode starts one share back so StartAnimation fills the last step; matchNum 2 of
			// 4 animates from 0.25 to 0.5.
			if (matchNum == 0)
			{
				this.beginVal = 0f;
			}
			else
			{
				this.beginVal = (float)(matchNum - 1) * matchShare;
			}
			this.endVal = (float)matchNum * matchShare;
			this.levelNumProgressBar.value = this.beginVal;
		}
		this.CreateRewards(selectedLevel, matchNum);
	}

	private void CreateRewards(LevelDescriptor level, int currentPos)
	{
		if (this.rewardsPanel == null)
		{
			return;
		}
		// Markers from an earlier call are removed first.
		ProgressBarReward[] componentsInChildren = this.rewardsPanel.GetComponentsInChildren<ProgressBarReward>();
		ProgressBarReward[] array = componentsInChildren;
		for (int i = 0; i < array.Length; i++)
		{
			ProgressBarReward progressBarReward = array[i];
			UnityEngine.Object.Destroy(progressBarReward.gameObject);
		}
		// Only matches from currentPos onward get markers, and only for rewards flagged
		// ShowInProgress.
		for (int j = currentPos; j < level.avaliableMatches.Count; j++)
		{
			List<RewardBase> rewards = level.avaliableMatches[j].rewards;
			using (List<RewardBase>.Enumerator enumerator = rewards.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					RewardBase current = enumerator.Current;
					if (current.ShowInProgress)
					{
						GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.rewardPrefab);
						gameObject.transform.SetParent(this.rewardsPanel);
						// Each match owns one slot of the panel width, and the marker sits at the
						// centre of the slot for that match's ID. A width of 400 with 4 matches
						// gives slots of 100, so ID 2 lands at 250.
						float num = this.rewardsPanel.rect.width / (float)level.avaliableMatches.Count;
						Vector2 anchoredPosition = new Vector2(num * (float)level.avaliableMatches[j].ID + num / 2f, 0f);
						((RectTransform)gameObject.transform).anchoredPosition = anchoredPosition;
						gameObject.transform.localScale = Vector3.one;
						gameObject.GetComponent<ProgressBarReward>().SetMarker(current);
					}
				}
			}
		}
	}

	public void StartAnimation()
	{
		if (this.levelNumProgressBar != null)
		{
			LeanTween.value(base.gameObject, new Action<float>(this.OnAnimationValue), this.beginVal, this.endVal, this.animTime);
		}
	}

	private void OnAnimationValue(float value)
	{
		this.levelNumProgressBar.value = value;
	}
}
