/*
 * Shows a booster count and a done panel on a card. onSetCard scans a match's rewards and
 * ApplySetCard shows the result, so onSetCard and SetCompleted must run before ApplySetCard.
 */
using UnityEngine;
using UnityEngine.UI;

public class LedderCardReward : MonoBehaviour
{
    [SerializeField]
    private HudCardController card;
    [SerializeField]
    private RectTransform donePanel;

    [SerializeField]
    private RectTransform boosterImage;
    [SerializeField]
    private Text countText;

    CardDescription newCD;

    bool rewardFound = false;
    int count = 0;

    bool completed = false;

    public void onSetCard(LevelMatch match)
    {
        foreach (RewardBase reward in match.rewards)
        {
            // Only rewards whose exact type is RewardBooster are checked. The first with a
            // positive Count wins, and a zero count keeps the scan going.
            if (reward.GetType() == typeof(RewardBooster))
            {
                count = (reward as RewardBooster).Count;
                if (count > 0)
                {
                    rewardFound = true;
                    break;
                }
            }
        }
    }

    public void ApplySetCard()
    {
        if (rewardFound)
        {
            boosterImage.gameObject.SetActive(true);
            countText.gameObject.SetActive(true);
            countText.text = "x" + count.ToString();
            // ApplySetCard consumes the found flag, so a later call without a new onSetCard hides
            // the booster.
            rewardFound = false;
        }
        else
        {
            boosterImage.gameObject.SetActive(false);
            countText.gameObject.SetActive(false);
        }

        if (completed)
        {
            donePanel.gameObject.SetActive(true);
        }
        else
        {
            donePanel.gameObject.SetActive(false);
        }
    }

    public void SetCompleted(bool complete)
    {
        completed = complete;
    }
}
