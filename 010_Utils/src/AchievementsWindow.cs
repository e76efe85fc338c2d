/*
 * Builds the achievements dialog: one AchievementGUI row per container from AchievementManager
 * inside the scroll panel, plus a detail pane for the selected row. Row clicks arrive as
 * UIAchievementClick, which reselects the rows and fills the title, description, icon, reward
 * amounts and action button. UIUpdateAchievementWindow and OnShow refresh every row. Both
 * subscriptions are made in OnStart and removed in OnWindowDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using TextUtils;

public class AchievementsWindow : UIDialogBase
{
    [SerializeField]
    private GameObject achievementPrefab;

    [SerializeField]
    private GameObject scrollContentPanel;

    [SerializeField]
    private Image selectedAchIcon;

    [SerializeField]
    private TextLocalization selectedTitle;
    [SerializeField]
    private TextLocalization selectedDescription;

    [SerializeField]
    private GameObject completedPanel;

    [SerializeField]
    private TextLocalization buttonText;

    [SerializeField]
    private GameObject getRewardButton;

    [SerializeField]
    private GameObject moneyRewardPanel;

    [SerializeField]
    private GameObject goldenMoneyRewardPanel;

    [SerializeField]
    private Text moneyAmount;

    [SerializeField]
    private Text goldenMoneyAmount;

    [SerializeField]
    private ScrollRectSnap snap;

    [SerializeField]
    private string getTextID;

    [SerializeField]
    private string viewTextID;

    private AchievementDescriptor selected;

    /// <summary>
    /// Scale, position and size are reset so the row takes its layout from the parent instead of
    /// from the prefab's stored values.
    /// </summary>
    private GameObject CreatePanelInstance(GameObject prefab, Transform parent)
    {
        var go = Object.Instantiate(prefab);
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        (go.transform as RectTransform).sizeDelta = Vector2.zero;

        return go;
    }

    protected override void OnStart()
    {
        var c = AchievementManager.Instance.achievements;

        int counter = 0;

        foreach (var a in c)
        {
            var ach = CreatePanelInstance(achievementPrefab, scrollContentPanel.transform);
            var gui = ach.GetComponent<AchievementGUI>();
            gui.Init(a);
            
            // The first row is selected straight away with a direct call, because the event
            // subscription is not made until after the loop.
            if (counter == 0)
            {
                OnAchievementClick(gui);
            }
            counter++;
        }
        // Snap is initialised only after all rows exist under the content panel.
        snap.Init<AchievementGUI>();
        EventManager.Subsribe(GlobalEvents.UIAchievementClick, OnAchievementClick);
        EventManager.Subsribe(GlobalEvents.UIUpdateAchievementWindow,UpdateWindow);
    }

    protected override void OnWindowDestroy()
    {
        EventManager.Unsubsribe(GlobalEvents.UIAchievementClick, OnAchievementClick);
        EventManager.Unsubsribe(GlobalEvents.UIUpdateAchievementWindow,UpdateWindow);
    }

    protected override void OnShow()
    {
        UpdateWindow(null);
    }

    private void OnAchievementClick(object param)
    {
        var gui = param as AchievementGUI;

        if (gui != null)
        {
            // Every row is unselected before the clicked row is selected, so only one selection
            // frame stays on.
            var objs = scrollContentPanel.GetComponentsInChildren<AchievementGUI>();

            foreach (var o in objs)
            {
                o.Unselect();
            }

            gui.Select();



            // All optional parts are hidden first, and each is switched back on only if the
            // descriptor needs it.
            getRewardButton.SetActive(false);
            completedPanel.SetActive(false);
            moneyRewardPanel.SetActive(false);
            goldenMoneyRewardPanel.SetActive(false);
            
            var a = AchievementManager.Instance.GetDescriptionByID(gui.DescrID);
            
            if (a != null)
            {   
                selected = a;
                selectedTitle.TextID = a.TitleID;
                selectedDescription.TextID = a.DescriptionID;

                

                // A completed descriptor whose reward was taken shows the completed mark.
                // Otherwise the button shows the get text when complete and the view text when
                // not.
                if (a.IsComplete && a.RewardTaken)
                {
                    completedPanel.SetActive(true);   
                }
                else
                {
                    getRewardButton.SetActive(true);
                    buttonText.TextID = a.IsComplete ? getTextID : viewTextID;

                }

                // Only rewards of exactly RewardMoney or RewardGoldenMoney type are shown. If
                // several rewards share a type, the last one's amount stays in the label.
                foreach (var r in a.rewards)
                {
                    if (r.GetType() == typeof(RewardMoney))
                    {
                        moneyRewardPanel.SetActive(true);
                        moneyAmount.text = (r as RewardMoney).Amount.ToString();
                    }

                    if (r.GetType() == typeof(RewardGoldenMoney))
                    {
                        goldenMoneyRewardPanel.SetActive(true);
                        goldenMoneyAmount.text = (r as RewardGoldenMoney).Amount.ToString();
                    }
                }
            }
            
            

            selectedAchIcon.sprite = gui.Sprite;
        }
    }

    /// <summary>
    /// Acts on the descriptor stored by the last OnAchievementClick. A complete one collects its
    /// rewards; otherwise its view event is sent and the window closes.
    /// </summary>
    public void OnGetReward()
    {
        if (selected.IsComplete)
        {
            selected.ApplyRewards();
            UpdateWindow(null);
        }
        else
        {
            EventManager.SendEvent(selected.viewButtonEvent);
            CloseWindow();
        }

    }

    /// <summary>
    /// param is ignored; the signature matches the EventManager callback.
    /// </summary>
    public  void UpdateWindow(object param)
    {
        
        var objs = scrollContentPanel.GetComponentsInChildren<AchievementGUI>();

        foreach (var o in objs)
        {
            o.UpdatePanel();
        }
    }
}
