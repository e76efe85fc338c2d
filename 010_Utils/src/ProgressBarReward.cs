/*
 * Sets a reward marker's icon from the reward's runtime type name, so card, booster and
 * golden-money rewards each get their own sprite.
 */
using UnityEngine;

public class ProgressBarReward : MonoBehaviour
{
	[SerializeField]
	private Sprite boosterSprite;

	[SerializeField]
	private Sprite cardSprite;

	[SerializeField]
	private Sprite moneySprite;

	[SerializeField]
	private UnityEngine.UI.Image icon;

	public void SetMarker(RewardBase reward)
	{
		// Compares the full type name, including any namespace. Any other name leaves the icon as
		// it was.
		string typeName = ((object)reward).GetType().ToString();
		string rewardTypeName = typeName;
		if (rewardTypeName != null)
		{
			if (!(rewardTypeName == "RewardCard"))
			{
				if (!(rewardTypeName == "RewardBooster"))
				{
					if (!(rewardTypeName == "RewardGoldenMoney"))
					{
						return;
					}
					icon.sprite = moneySprite;
				}
				else
				{
					icon.sprite = boosterSprite;
				}
			}
			else
			{
				icon.sprite = cardSprite;
			}
		}
	}
}
