/*
 * Shows the selected unit's portrait, health bar, DPS, buffs and debuffs, plus a description
 * window for one selected modifier icon. Selection changes from every player drive
 * StartShowObjectStats and HideObjectStats. While a unit is shown, its death, health and modifier
 * observers keep the panel current, and HideObjectStats removes those subscriptions. Modifier
 * icons are picked through a global event; activeIcon and activeIconPanel hold that choice. The
 * description window is open only while that icon's panel is visible, and the panel switch buttons
 * are enabled only while their list has items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIHUDUnitInfo : MonoBehaviour
{
    [SerializeField]
    private Image unitImage = null;
    [SerializeField]
    private Image unitBackAlliesImage = null;
    [SerializeField]
    private Image unitBackEnemyImage = null;
    [SerializeField]
    private Image healthbarImage = null;
    [SerializeField]
    private Text dpsText = null;
    [SerializeField]
    private Text dpsMaxText = null;
    [SerializeField]
    private HUDUnitModifiersList buffPanel = null;
    [SerializeField]
    private HUDUnitModifiersList debuffPanel = null;
    [SerializeField]
    private GameObject buffPanelSwitch = null;
    [SerializeField]
    private GameObject debuffPanelSwitch = null;

    [SerializeField]
    private RectTransform modifierDescriptionWindow = null;
    [SerializeField]
    private TextUtils.TextLocalization modifierDescriptionText = null;

    [SerializeField]
    private Color colorButtonEnabled = Color.white;
    [SerializeField]
    private Color colorButtonDisabled = new Color(1.0f, 1.0f, 1.0f, 0.5f);

    /// <summary>
    /// Localization ids indexed by a modifier's atype cast to int: bufStringIds for Positive
    /// modifiers, debufStringIds for the rest. Each array needs an entry for every index used.
    /// </summary>
    [HideInInspector]
    public string[] bufStringIds;
    [HideInInspector]
    public string[] debufStringIds;

    /// <summary>
    /// The unit on display and the player whose selection showed it; both are null when nothing is
    /// shown.
    /// </summary>
    private ObvoNexGameObject selectedObject = null;
    private Player currentPlayer = null;
    private GameObject healthbarRoot = null;
    private GameObject dpsRoot = null;

    private HudModifierIcon activeIcon = null;
    private HUDUnitModifiersList activeIconPanel = null;

    void Start()
    {
        // The health bar and DPS roots are the parents of their image and text.
        healthbarRoot = healthbarImage.transform.parent.gameObject;
        dpsRoot = dpsText.transform.parent.gameObject;

        // Everything starts hidden. A panel that starts hidden gets its switch rotated 180
        // degrees, the angle SwitchPannel uses for a hidden panel.
        unitImage.gameObject.SetActive(false);
        healthbarRoot.SetActive(false);
        dpsRoot.SetActive(false);
        unitBackAlliesImage.gameObject.SetActive(false);
        unitBackEnemyImage.gameObject.SetActive(false);

        // Patch buffs
        if (!buffPanel.IsVisible)
            buffPanelSwitch.transform.localRotation = Quaternion.Euler(0, 0, 180.0f);

        // Patch debuffs
        if (!debuffPanel.IsVisible)
            debuffPanelSwitch.transform.localRotation = Quaternion.Euler(0, 0, 180.0f);

        modifierDescriptionWindow.gameObject.SetActive(false);

        ICollection players = BattleControllers.GetPlayersController().GetPlayers();
        foreach (Player player in players)
        {
            // Every player's selection is watched, not only the local player's, which is why
            // StartShowObjectStats picks an allied or enemy background.
            player.SelectionChangedObserver.Subscribe(OnSelectionChanged);
        }

        EventManager.Subsribe(GlobalEvents.HudModifierIconSelected, OnModifierIconSelected);

        // The switch buttons stay disabled until AddModifier puts an item in their panel.
        DisableButton(buffPanelSwitch);
        DisableButton(debuffPanelSwitch);
    }

    void OnDestroy()
    {
        EventManager.Unsubsribe(GlobalEvents.HudModifierIconSelected, OnModifierIconSelected);

        // If bootstrap wasnt loaded bc of white screen
        if (BattleControllers.IsInited())
        {
            ICollection players = BattleControllers.GetPlayersController().GetPlayers();
            foreach (Player player in players)
            {
                player.SelectionChangedObserver.UnSubscribe(OnSelectionChanged);
            }
        }

        ResetActiveIcon();
    }

    private void OnSelectionChanged(Player player)
    {
        List<ObvoNexGameObject> units = player.GetSelectedUnits();
        // Only the first selected unit is shown. An empty selection hides the panel only when it
        // comes from the player whose unit is on display; other players deselecting leave it as it
        // is.
        if (units.Count > 0)
        {
            StartShowObjectStats(units[0], player);
        }
        else if (player == currentPlayer)
        {
            HideObjectStats();
        }

        // Any selection change drops the selected modifier icon and closes its description.
        ResetActiveIcon();
    }

    private void StartShowObjectStats(ObvoNexGameObject objectToShow, Player player)
    {
        // A different unit is hidden first, so its observers are removed before the new unit's are
        // added.
        if (selectedObject != null && selectedObject != objectToShow)
        {
            HideObjectStats();
        }

        selectedObject = objectToShow;
        currentPlayer = player;
        selectedObject.OutOfOrderObserver.Subscribe(OnUnitDeath);
        selectedObject.HealthChangedObserver.Subscribe(OnHealthChanged);

        // The background shows whether the unit belongs to the local player or to another one.
        if (player == BattleControllers.GetPlayersController().GetLocalPlayer())
            unitBackAlliesImage.gameObject.SetActive(true);
        else
            unitBackEnemyImage.gameObject.SetActive(true);

        unitImage.sprite = selectedObject.PreviewSprite;
        unitImage.SetNativeSize();

        // Formatted with at least two integer digits, so 7 shows as 07.
        dpsText.text = selectedObject.CurrentDps.ToString("00.");
        dpsMaxText.text = selectedObject.MaxDps.ToString("00.");

        // Fill is the health fraction: 30 of 120 gives 0.25.
        float fill = selectedObject.Health / selectedObject.MaxHealth;
        healthbarImage.fillAmount = fill;

        unitImage.gameObject.SetActive(true);
        healthbarRoot.SetActive(true);
        dpsRoot.SetActive(true);

        // Both lists are rebuilt from the unit's applied cards; later changes arrive through
        // OnModifierChanged.
        debuffPanel.ClearList();
        buffPanel.ClearList();
        List<ParamModificator.HCModDesc> descs = objectToShow.GetAppliedCards();
        foreach(ParamModificator.HCModDesc description in descs)
        {
            AddModifier(description, player);
        }

        // Subscribe on modificator changes
        objectToShow.ChangeModificatorObserver.Subscribe(OnModifierChanged);
    }

    private void AddModifier(ParamModificator.HCModDesc mod, Player player)
    {
        // Adding new item changes dps,
        // so refresh it first
        if (selectedObject != null)
        {
            dpsText.text = selectedObject.CurrentDps.ToString("00.");
            dpsMaxText.text = selectedObject.MaxDps.ToString("00.");
        }

        // Negative modifiers go to the debuff list and every other species to the buff list. Each
        // list's switch is enabled while that list has items.
        if (mod.species == ModificatorSpecies.Negative)
        {
            debuffPanel.AddItem(mod, player);
            if (!debuffPanel.IsEmpty)
            {
                EnableButton(debuffPanelSwitch);
            }
            else
            {
                DisableButton(debuffPanelSwitch);
            }
        }
        else
        {
            buffPanel.AddItem(mod, player);
            if (!buffPanel.IsEmpty)
            {
                EnableButton(buffPanelSwitch);
            }
            else
            {
                DisableButton(buffPanelSwitch);
            }
        }
    }

    private void HideObjectStats()
    {
        // Returns at once when nothing is shown, so a second call does nothing.
        if (selectedObject == null)
            return;

        HideStatsPanels();

        selectedObject.OutOfOrderObserver.UnSubscribe(OnUnitDeath);
        selectedObject.HealthChangedObserver.UnSubscribe(OnHealthChanged);
        selectedObject.ChangeModificatorObserver.UnSubscribe(OnModifierChanged);
        selectedObject = null;
        currentPlayer = null;

        unitImage.gameObject.SetActive(false);
        unitBackAlliesImage.gameObject.SetActive(false);
        unitBackEnemyImage.gameObject.SetActive(false);
        healthbarRoot.SetActive(false);
        dpsRoot.SetActive(false);
        debuffPanel.ClearList();
        buffPanel.ClearList();

        ResetActiveIcon();
    }

    private void OnModifierChanged(bool isSet, ParamModificator.HCModDesc modDesc)
    {
        if (selectedObject != null)
        {
            dpsText.text = selectedObject.CurrentDps.ToString("00.");
            dpsMaxText.text = selectedObject.MaxDps.ToString("00.");
        }

        // A removal is tried on the debuff list first and falls back to the buff list. A list left
        // empty is collapsed and its switch disabled.
        if (!isSet)
        {
            bool removedIconCurrentlySelected = false;
            if (debuffPanel.TryRemoveItem(modDesc, activeIcon, out removedIconCurrentlySelected)) 
            {
                if (debuffPanel.IsEmpty)
                {
                    HidePannel(debuffPanel, debuffPanelSwitch);
                    DisableButton(debuffPanelSwitch);
                }
            }
            else
            {
                buffPanel.TryRemoveItem(modDesc, activeIcon, out removedIconCurrentlySelected);
                if (buffPanel.IsEmpty)
                {
                    HidePannel(buffPanel, buffPanelSwitch);
                    DisableButton(buffPanelSwitch);
                }
            }

            // If the removed icon was the selected one, the selection and description are cleared.
            if (removedIconCurrentlySelected)
                ResetActiveIcon();
        }
        else
        {
            // A modifier already shown is only updated: if it is the selected icon, its value
            // token is refreshed without changing the text id. An unknown modifier is added for
            // the unit's player.
            HudModifierIcon iconPtr = null;
            if ((iconPtr = debuffPanel.FindIconByDescriptor(modDesc)) == null)
                iconPtr = buffPanel.FindIconByDescriptor(modDesc);

            if (iconPtr != null)
            {
                if (iconPtr == activeIcon)
                {
                    UpdateModifierText(false);
                }
            }
            else
            {
                AddModifier(modDesc, currentPlayer);
            }
        }
    }

    private void OnUnitDeath(ObvoNexGameObject sgo)
    {
        if (selectedObject == sgo)
        {
            HideObjectStats();
        }
    }

    private void OnHealthChanged(ObvoNexGameObject sgo)
    {
        if (selectedObject == sgo)
        {
            float fill = selectedObject.Health / selectedObject.MaxHealth;
            healthbarImage.fillAmount = fill;
        }
    }

    /// <summary>
    /// Callback passed to ShowPanel and HidePanel, used to re-evaluate the description window once
    /// a panel has switched.
    /// </summary>
    private void OnModifierPanelsSwitched(GameObject panel, bool isVisible)
    {
        UpdateModifierDescriptionVsisivility();
    }

    private void UpdateModifierDescriptionVsisivility()
    {
        // The window hides when the selected icon's panel is hidden, and shows when that panel is
        // visible with an icon selected. Collapsing a panel therefore closes the description, and
        // expanding it brings the description back.
        if (modifierDescriptionWindow.gameObject.activeInHierarchy && !activeIconPanel.IsVisible)
        {
            HideModifierDescription();
        }
        else if (!modifierDescriptionWindow.gameObject.activeInHierarchy && 
            activeIconPanel != null && activeIconPanel.IsVisible && activeIcon != null)
        {
            ShowModifierDescription();
        }
    }

    private void ShowModifierDescription()
    {
        modifierDescriptionWindow.gameObject.SetActive(true);
        UpdateModifierText(true);
    }

    private void HideModifierDescription()
    {
        modifierDescriptionWindow.gameObject.SetActive(false);
    }

    public void OnSwitchBuff()
    {
        SwitchPannel(buffPanel, buffPanelSwitch);
    }

    public void OnSwitchDebuff()
    {
        SwitchPannel(debuffPanel, debuffPanelSwitch);
    }

    private void SwitchPannel(HUDUnitModifiersList panel, GameObject switchButton)
    {
        // Clicks during a panel's switch animation are ignored. A visible panel collapses with its
        // switch rotating to 180 degrees; a hidden one expands, rotating to 0, only if it has
        // items.
        if (panel.IsSwitching)
            return;

        if (panel.IsVisible)
        {
            panel.HidePanel(OnModifierPanelsSwitched);
            LeanTween.rotateZ(switchButton, 180.0f, panel.SwitchAnimationTime);
        }
        else if (!panel.IsEmpty)
        {
            panel.ShowPanel(OnModifierPanelsSwitched);
            LeanTween.rotateZ(switchButton, 0.0f, panel.SwitchAnimationTime);
        }
    }

    private void DisableButton(GameObject button)
    {
        button.GetComponent<Button>().interactable = false;
        button.GetComponent<Image>().color = colorButtonDisabled;
    }

    private void EnableButton(GameObject button)
    {
        button.GetComponent<Button>().interactable = true;
        button.GetComponent<Image>().color = colorButtonEnabled;
    }

    /// <summary>
    /// Works like SwitchPannel but only ever collapses.
    /// </summary>
    private void HidePannel(HUDUnitModifiersList panel, GameObject switchButton)
    {
        if (panel.IsSwitching)
            return;

        if (panel.IsVisible)
        {
            panel.HidePanel(OnModifierPanelsSwitched);
            LeanTween.rotateZ(switchButton, 180.0f, panel.SwitchAnimationTime);
        }
    }

    private void HideStatsPanels()
    {
        HidePannel(buffPanel, buffPanelSwitch);
        HidePannel(debuffPanel, debuffPanelSwitch);
        DisableButton(buffPanelSwitch);
        DisableButton(debuffPanelSwitch);
    }

    private void OnModifierIconSelected(object param)
    {
        // The event's parameter is the icon's GameObject. Clicking the selected icon deselects it
        // and clears the selection. Clicking another icon deselects the previous one, selects the
        // new one and records which list holds it.
        GameObject iconGO = param as GameObject;
        HudModifierIcon icon = iconGO.GetComponent<HudModifierIcon>();

        if (icon.ButtonSelected)
        {
            if (icon != activeIcon)
            {
                DebugExtension.LogError("Active buttons mismatch!");
            }

            icon.ButtonSelected = false;

            // Disable active button
            ResetActiveIcon();
        }
        else
        {
            // If some icon was active, disable it
            if (activeIcon)
                activeIcon.ButtonSelected = false;

            icon.ButtonSelected = true;
            activeIcon = icon;

            // Find panel of active icon
            if (debuffPanel.HasIcon(activeIcon))
            {
                activeIconPanel = debuffPanel;
            }
            else if (buffPanel.HasIcon(activeIcon))
            {
                activeIconPanel = buffPanel;
            }
            else
            {
                DebugExtension.LogError("Modifier icon do not belong to any panel!");
            }

            // The window opens only if the icon's panel is visible, but the text is set either
            // way.
            UpdateModifierDescriptionVsisivility();
            UpdateModifierText(true);
        }
    }

    private void ResetActiveIcon()
    {
        // Clearing the selection always hides the description window.
        activeIcon = null;
        activeIconPanel = null;
        HideModifierDescription();
    }

    private void UpdateModifierText(bool newIconSelected)
    {
        // The %value% token is refreshed on every call, while the text id changes only when
        // newIconSelected is true. activeIcon must be set before this is called.
        ParamModificator.HCModDesc desc = activeIcon.ModDescriptor;

        modifierDescriptionText.gameObject.GetComponent<TextUtils.TextTokenManager>().SetToken("%value%", desc.value);

        if (!newIconSelected)
            return;

        if (desc.species == ModificatorSpecies.Positive)
        {
            modifierDescriptionText.TextID = bufStringIds[(int)desc.atype];
        }
        else
        {
            modifierDescriptionText.TextID = debufStringIds[(int)desc.atype];
        }
    }
}
