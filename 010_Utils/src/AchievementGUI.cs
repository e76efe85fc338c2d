/*
 * Shows one achievement chain as a list row. It picks the first incomplete descriptor of the
 * container, or the last one when all are complete, loads that descriptor's icon from Resources
 * and turns on at most one state panel. Clicks are reported through EventManager as
 * UIAchievementClick carrying this row. The get button applies rewards through AchievementManager
 * and then asks the window to refresh.
 */
using TextUtils;
using UnityEngine;
using UnityEngine.UI;

public class AchievementGUI : MonoBehaviour
{
    [SerializeField]
    private TextLocalization titleText;
    [SerializeField]
    private TextLocalization descriptionText;
    [SerializeField]
    private GameObject selectionFrame;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private GameObject checkBoxPanel;
    [SerializeField]
    private GameObject unCheckBoxPanel;
    [SerializeField]
    private GameObject GetButtonPanel;
    [SerializeField]
    private GameObject ProgressBarPanel;

    public Sprite Sprite
    {
        get { return sprite;}
    }
    public string DescrID {get { return descrID; }}

    private Sprite sprite;
    private AchievementContainer cont;
    private bool selected;
    private string descrID = string.Empty;


    public void Init(AchievementContainer a)
    {
        cont = a;
        UpdatePanel();
    }

    public void UpdatePanel()
    {
        // Skips the leading complete descriptors. i ends at the first incomplete one, or at Count
        // when all of them are complete.
        int i = 0;
        for (; i < cont.achievementsDescriptors.Count && cont.achievementsDescriptors[i].IsComplete; ++i)
        { }

        checkBoxPanel.SetActive(false);
        unCheckBoxPanel.SetActive(false);
        GetButtonPanel.SetActive(false);
        ProgressBarPanel.SetActive(false);

        bool completed = false;

        AchievementDescriptor ad;

        // When all are complete, the last descriptor is shown. For example, three complete
        // descriptors give i = 3 and index 2.
        if (i == cont.achievementsDescriptors.Count)
        {
            ad = cont.achievementsDescriptors[i - 1];
            completed = true;
        }
        else
        {
            ad = cont.achievementsDescriptors[i];
        }
        // The key is the container id, a dot, then the descriptor id.
        // AchievementManager.GetDescriptionByID is looked up with this same string.
        descrID = cont.UnicID + "." + ad.UnicID;
        titleText.TextID = ad.TitleID;
        descriptionText.TextID = ad.DescriptionID;

        // The icon is reloaded only when the sprite name changes, and the previous asset is
        // unloaded before the new one loads.
        if (sprite == null) {
            sprite = Resources.Load<Sprite>(ad.SpriteName);
            icon.sprite = sprite;
            
        }
        else if (sprite.name != ad.SpriteName) {
            Resources.UnloadAsset(sprite);
            sprite = Resources.Load<Sprite>(ad.SpriteName);
            icon.sprite = sprite;

        }
        if (completed)
        {
            if (ad.RewardTaken)
            {
                checkBoxPanel.SetActive(true);
            }
            else
            {
                GetButtonPanel.SetActive(true);

            }
        }
        else
            if (ad.subAchievements.Count > 0)
        {
            var sa = ad.subAchievements[0];

            if (sa.GetType().IsSubclassOf(typeof(BaseCollectAchievement)))
            {
                ProgressBarPanel.SetActive(true);

                ProgressBarWithCounter progressBar = ProgressBarPanel.GetComponentInChildren<ProgressBarWithCounter>();

                if (progressBar != null)
                {
                    progressBar.SetValues((sa as BaseCollectAchievement).CurrentAmount, (sa as BaseCollectAchievement).AmountToCollect);
                }

            }
            else
            {
                unCheckBoxPanel.SetActive(true);

            }
        }


        // A selected row re-sends the click event, so the window's detail pane picks up the
        // descriptor this row now shows.
        if (selected)
        {
            EventManager.SendEvent(GlobalEvents.UIAchievementClick, this);
        }
    }

    public void OnClick()
    {
        EventManager.SendEvent(GlobalEvents.UIAchievementClick, this);
    }

    /// <summary>
    /// Rewards go to the descriptor this row currently shows. The window then refreshes every row.
    /// </summary>
    public void onGetButtonClick()
    {
        AchievementManager.Instance.GetDescriptionByID(DescrID).ApplyRewards();
        EventManager.SendEvent(GlobalEvents.UIUpdateAchievementWindow);
   }

    public void Select()
    {
        selectionFrame.SetActive(true);
        selected = true;
    }
    public void Unselect()
    {
        selectionFrame.SetActive(false);
        selected = false;
    }
}
