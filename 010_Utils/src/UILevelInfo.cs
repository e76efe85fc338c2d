/*
 * Runs the level info dialog for the selected level of the active campaign. Showing it pauses the
 * game world and sets the buttons for dialog or read-only mode. It then fills the title, progress,
 * energy cost, task list and reward panels from the level's first opened match, and sets the arrow
 * buttons. Button presses arrive as global events that are subscribed in OnStart and removed in
 * OnWindowDestroy. Starting a level checks the deck, then ledder attempts or energy, and may go
 * through a rewarded-video offer or a refill dialog. Those refill paths close the window and
 * reactivate it when ShowAttempsFinished fires.
 */
using System;
using System.Collections.Generic;
using TextUtils;
using UnityEngine;
using UnityEngine.UI;

public class UILevelInfo : UIDialogBase
{
    [SerializeField]
	Text m_levelEnergyPrice;
	[SerializeField]
    TextLocalization m_levelName;	
	/// <summary>
	/// After SetLevelInfo runs, the active state of this widget decides whether m_noProgressPanel
	/// is shown in its place.
	/// </summary>
	[SerializeField]
    UILevelMatchProgress m_levelNumProgress;	
	[SerializeField]
    GameObject m_taskDescriptionRoot;
	[SerializeField]
    RectTransform m_levelAwards;	
	[SerializeField]
    UIWorldMap m_worldMap;	
	[SerializeField]	
    RectTransform m_noProgressPanel;
    /// <summary>
    /// Cloned once for each visible condition. The clone must carry TextLocalization and
    /// TextTokenManager components, because AddCondition reads both without a null check.
    /// </summary>
    [SerializeField]
    RectTransform m_taskTextPrefab;
    /// <summary>
    /// Template cloned as a heading above the win conditions. The template itself is never moved or
    /// changed.
    /// </summary>
    [SerializeField]
    Text m_winText;
    [SerializeField]
    Text m_loseText;	
    [SerializeField]
    RectTransform m_awardPanelSilverMoney;	
	[SerializeField]
    RectTransform m_awardPanelGoldenMoney;	
    [SerializeField]
    RectTransform m_awardPanelCards;
    [SerializeField]
    RectTransform m_awardPanelBooster;
	[SerializeField]
    UILevelInfoCardReward m_cardRewardListDialog;
    /// <summary>
    /// The avatar prefab is instantiated under this object once, in OnAwake.
    /// </summary>
    [SerializeField]
    GameObject avatarPlaceObject;
    [SerializeField]
    GameObject avatarPrefab;

    /// <summary>
    /// Cancel, Start and Ok are switched by ActualizeDialog. The arrow buttons may be left
    /// unassigned, and ActualizeDialog and UpdateArrowButtons check them for null.
    /// </summary>
    public GameObject CancelButton;
    public GameObject StartButton;
    public GameObject OkButton;

    public GameObject LeftArrowButton;
    public GameObject RightArrowButton;

    /// <summary>
    /// When true, Cancel, Start and the arrows are shown; when false, only Ok is shown. It is read
    /// on each OnShow, so SetDialogMode has to be called before the dialog is shown to take effect.
    /// </summary>
    bool dialogMode = true;

	protected override void OnAwake()
	{
		base.OnAwake();
        UIUtils.CreateUIElementFromPrefab(avatarPrefab, avatarPlaceObject, string.Empty);
	}

	protected override void OnStart()
	{
		// The card reward list stays hidden until OnShowCardsReward opens it.
		m_cardRewardListDialog.gameObject.SetActive(false);
		// These five subscriptions have to match the five removals in OnWindowDestroy, so that no
		// handler outlives the window.
		EventManager.Subsribe(GlobalEvents.LevelInfoOnStart, OnStartLevel);
		EventManager.Subsribe(GlobalEvents.LevelInfoOnCancel, OnCancel);
		EventManager.Subsribe(GlobalEvents.LevelInfoPrevLevel, OnPrevLevel);
		EventManager.Subsribe(GlobalEvents.LevelInfoNextLevel, OnNextLevel);
		EventManager.Subsribe(GlobalEvents.LevelInfoShowRewardCards, OnShowCardsReward);
	}

	protected override void OnWindowDestroy()
	{
		EventManager.Unsubsribe(GlobalEvents.LevelInfoOnStart, OnStartLevel);
		EventManager.Unsubsribe(GlobalEvents.LevelInfoOnCancel, OnCancel);
		EventManager.Unsubsribe(GlobalEvents.LevelInfoPrevLevel, OnPrevLevel);
		EventManager.Unsubsribe(GlobalEvents.LevelInfoNextLevel, OnNextLevel);
		EventManager.Unsubsribe(GlobalEvents.LevelInfoShowRewardCards, OnShowCardsReward);
	}

	protected override void OnShow()
	{
        // Pauses the running game world, if one exists, while the dialog is visible. OnHide undoes
        // the pause.
        if (GameWorld.GetInstance() != null)
        {
            GameWorld.GetInstance().Pause(true);
        }
	    // A locked campaign deactivates the dialog and shows a message. The refresh calls below
	    // still run.
	    if(CampaignsController.Instance.getActiveCampaign().isLocked)
	    {
	        gameObject.SetActive(false);
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_CAMPAIGN_IS_LOCKED");
	    }
		ActualizeDialog();
        UpdateSelectedLevelInfo();
		UpdateArrowButtons();
	}
	
	protected override void OnHide()
	{
        if (GameWorld.GetInstance() != null)
        {
            GameWorld.GetInstance().Pause(false);
        }
	}

    /// <summary>
    /// Rebuilds every panel from the selected level. The first opened match supplies the cost, the
    /// conditions and the rewards.
    /// </summary>
    void UpdateSelectedLevelInfo()
    {
        var lvl = CampaignsController.Instance.getActiveCampaign().getSelectedLevel();
		m_levelName.TextID = lvl.Title;
		LevelMatch levelMatch;
		lvl.GetFirstOpenedMatch(out levelMatch);
        
        m_levelNumProgress.SetLevelInfo(lvl, false, false, false);
        // The no-progress panel is shown exactly when SetLevelInfo has left the progress widget
        // inactive.
        if (!m_levelNumProgress.gameObject.activeSelf)
        {
            m_noProgressPanel.gameObject.SetActive(true);
        }
        else
        {
            m_noProgressPanel.gameObject.SetActive(false);
        }
        m_levelEnergyPrice.text = levelMatch.Cost.ToString();
		// Clears the previous task lines. Each active object under the root that holds a
		// TextLocalization is destroyed at once, so old lines are gone before new ones are added
		// in the same frame.
		TextLocalization[] wrongTasks = m_taskDescriptionRoot.GetComponentsInChildren<TextLocalization>();
		foreach (TextLocalization wrong in wrongTasks)
        {
            DestroyImmediate(wrong.gameObject);
        }
        List<GCBase> winCondList = new List<GCBase>();
        List<GCBase> loseCondList = new List<GCBase>();
       
        // Hidden conditions are skipped. The rest are split so that each group is listed under its
        // own heading, with win conditions first. A condition that is neither a win nor a lose
        // condition is logged and dropped.
        foreach (var condition in levelMatch.locationConditions)
        {
            if (condition.hidden)
            {
                continue;
            }
            if (condition as GCWinBase != null)
            {
                winCondList.Add(condition);
            }
            else if (condition as GCLoseBase != null)
            {
                loseCondList.Add(condition);
            }
            else
            {
                DebugExtension.LogError("Unknown condition!");
            }
        }
        
        // A heading is only added when its group has a visible condition. For example, two win
        // conditions and one hidden lose condition give a win heading, two lines and no lose
        // heading.
        if (winCondList.Count > 0)
        {
            GameObject winText = Instantiate(m_winText.gameObject); 
            winText.transform.SetParent(m_taskDescriptionRoot.transform);
            // SetParent keeps the world transform by default, so the local scale is reset to one
            // after parenting.
            winText.transform.localScale = Vector3.one;

            foreach (var condition in winCondList)
            {
                AddCondition(condition);
            }
        }

        if (loseCondList.Count > 0)
        {
            GameObject loseText = Instantiate(m_loseText.gameObject); 
            loseText.transform.SetParent(m_taskDescriptionRoot.transform);
            loseText.transform.localScale = Vector3.one;
            
            foreach (var condition in loseCondList)
            {
                AddCondition(condition);
            }
        }
                
            //rewards		
            var rewards = levelMatch.rewards;						            
            // Each reward panel is shown or hidden on its own, from the same reward list.
            UpdateMoneyRewards(rewards);   
            UpdateGoldenMoneyRewards(rewards);
            UpdateCardsRewards(rewards);
            UpdateBoosterRewards(rewards);                                           
    }
    
    public void SetDialogMode(bool mode)
    {
        dialogMode = mode;
    }
    
    /// <summary>
    /// Shows the start/cancel layout with arrows in dialog mode, or a lone Ok button otherwise.
    /// </summary>
    void ActualizeDialog()
    {
        if (dialogMode)
        {
            CancelButton.SetActive(true);
            StartButton.SetActive(true);
            OkButton.SetActive(false);
            if (LeftArrowButton != null)
            {
                LeftArrowButton.SetActive(true);
            }
            if (RightArrowButton != null)
            {
                RightArrowButton.SetActive(true);
            }
        }
        else
        {
            CancelButton.SetActive(false);
            StartButton.SetActive(false);
            OkButton.SetActive(true);
            if (LeftArrowButton != null)
            {
                LeftArrowButton.SetActive(false);
            }
            if (RightArrowButton != null)
            {
                RightArrowButton.SetActive(false);
            }
        }            
	}
	            
    /// <summary>
    /// Adds one task line under the task root and sets its text key from the condition's
    /// description. Placeholders %value0%, %value1% and so on are filled with the condition's
    /// tokens in order; for example, tokens {5, 3} set %value0% to 5 and %value1% to 3. Null tokens
    /// leave the placeholders unfilled.
    /// </summary>
    void AddCondition(GCBase condition)
    {
        GameObject wrongTask = Instantiate(m_taskTextPrefab.gameObject);
        wrongTask.transform.SetParent(m_taskDescriptionRoot.transform);
        wrongTask.transform.localScale = Vector3.one;
        TextLocalization text = wrongTask.GetComponent<TextLocalization>();
        TextTokenManager tokenManager = wrongTask.GetComponent<TextTokenManager>();
        text.TextID = condition.description;
        object[] tokens = condition.GetTokens();
        if(tokens != null)
        {
            for(int i = 0; i < tokens.Length; ++i) 
            {
			    tokenManager.SetToken(string.Format("%value{0}%", i), tokens[i]);
            }
        }
    }

    /// <summary>
    /// Picks the resource check by campaign type. Only an exact ChallengeLedderDescriptor type
    /// spends ledder attempts; every other campaign, subclasses included, checks energy against the
    /// first opened match's cost.
    /// </summary>
    void TryStartLevel()
    {
        HCPlayerProfileMoney profileMoney = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
        if(CampaignsController.Instance.getActiveCampaign().GetType() == typeof(ChallengeLedderDescriptor))
        {
            int ledderAttempts = profileMoney.GetMoney(Money.InternalType.LedderAttempt);
            // Only exactly zero attempts blocks the start. The window closes, and
            // OnShowAttempsFinished is subscribed before the attempts dialog is requested, so it
            // can reactivate this dialog when that flow ends.
            if(ledderAttempts == 0)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("%cost%", GameOptions.GetInstance().refillLAttemptConst);

                CloseWindow();

                EventManager.Subsribe(GlobalEvents.ShowAttempsFinished, OnShowAttempsFinished);
			    EventManager.SendEvent(GlobalEvents.UIShowAttempsStartDialog);
            }
            else
            {
                CampaignsController.Instance.getActiveCampaign().StartSelectedLevel(false);
            }
        }
        else
        {
            int energy = profileMoney.GetMoney(Money.InternalType.Energy);
            var lvl = CampaignsController.Instance.getActiveCampaign().getSelectedLevel();
            LevelMatch levelMatch;
            lvl.GetFirstOpenedMatch(out levelMatch);
            m_levelNumProgress.SetLevelInfo(lvl, false, false, false);
            // The start is blocked only when the cost exceeds the energy. For example, cost 5 with
            // 4 energy is blocked, while cost 5 with 5 energy starts.
            if(levelMatch.Cost > energy)
            {
                // When the freeLevelStart ad timer is ready, a prompt offers a free start. Button
                // 2 requests a rewarded video behind a wait screen. Any other button, or a missing
                // AdsManager, falls back to the energy refill flow.
                if(AdShowingTimersController.Instance != null && AdShowingTimersController.Instance.isTimerReady("freeLevelStart"))
                {
                    GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_FREE_LEVEL", 6,(btnId)=>{
                        if(btnId == 2){
                            if(AdsManager.Instance != null){
                                EventManager.SendEvent(GlobalEvents.UIShowWaitScreen);
                                AdsManager.Instance.RequestRewardedVideo(OnVideoRequestEnd);
                            }
                            else{
                                RefillEnergy();
                            }
                        }
                        else
                        {
                            RefillEnergy();
                        }
                    });
                }
                else
                {
                    RefillEnergy();
                }
            }
            else
            {
                CampaignsController.Instance.getActiveCampaign().StartSelectedLevel(false);
            }
        }                       
    }

    /// <summary>
    /// A loaded video is shown. A failed request, or no AdsManager, shows an error message and goes
    /// to the refill flow once it is dismissed.
    /// </summary>
    void OnVideoRequestEnd(bool result)
	{
		if(result && AdsManager.Instance != null)
		{
			AdsManager.Instance.ShowRewardedVideo(OnVideoShown);	
		}
		else
		{
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_FREE_LEVEL_REQUEST_ERROR", 1, (btnId)=>{
					RefillEnergy();
				});
		}
	}
	
	void OnVideoShown(bool result)
	{			
		// The free-start timer is used up whether or not the video was watched to the end.
		AdShowingTimersController.Instance.UseTimer("freeLevelStart");
		if(result)
		{	
			Dictionary<string, object> dict = new Dictionary<string, object>();
			HCPlayerProfileTimeEvents profileEvents = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTimeEvents>();
			if(profileEvents != null)
			{
				// A positive remaining cooldown fills the %time% token as hh:mm:ss. Closing the
				// message then starts the level with true passed to StartSelectedLevel.
				TimeSpan timerLeft = profileEvents.GetTimeLeft("freeLevelStart");
				if(timerLeft.TotalMilliseconds > 0)
				{
					// Hours is only the hours component, so a cooldown of 1 day, 2 h, 5 min and 9
					// s shows as 02:05:09.
					string val = timerLeft.Hours.ToString("00") + ":" + timerLeft.Minutes.ToString("00") + ":" + timerLeft.Seconds.ToString("00"); 
                    dict.Add("%time%", val);
				}			
			}	
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_FREE_LEVEL_NEXTTIME", 1, (btnId)=>{
					CampaignsController.Instance.getActiveCampaign().StartSelectedLevel(true);
				}, true, dict);
		}
		else
		{
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_FREE_LEVEL_SHOW_ERROR");
		}
	}
	
	/// <summary>
	/// Closes this window and hands over to the energy dialog. Subscribing first lets
	/// OnShowAttempsFinished reactivate this dialog when ShowAttempsFinished fires.
	/// </summary>
	void RefillEnergy()
	{
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("%cost%", GameOptions.GetInstance().refillEnergyConst);

        CloseWindow();

        EventManager.Subsribe(GlobalEvents.ShowAttempsFinished, OnShowAttempsFinished);
		EventManager.SendEvent(GlobalEvents.UIShowEnergyStartDialog);
	}

    void OnShowAttempsFinished(object param)
    {
        // Removes itself first, so it runs once for each flow that subscribed it.
        EventManager.Unsubsribe(GlobalEvents.ShowAttempsFinished, OnShowAttempsFinished);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Before any resource check, warns when the filtered deck has fewer than
    /// ApplicationSettings.cardsInDeck cards while the filtered library still has cards. Button 2
    /// opens the deck editor, button 1 continues to TryStartLevel, and any other button does
    /// nothing.
    /// </summary>
    void OnStartLevel(object param)
    {
        var cardsProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
        List<string> deck = cardsProfile.GetFilteredDeck();   
        List<string> cardLib = cardsProfile.GetFilteredCardLibraryAboveZero();          
        if(deck.Count < ApplicationSettings.cardsInDeck && cardLib.Count > 0)
        {
            GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_DECK_IS_NOT_FULL_OPEN_REQUEST",56, (btnId)=>
            {
                if(btnId == 2)
                {
                    // The parameter is "scene;campaign;level", built from the loaded scene, the
                    // active campaign and the selected level names.
                    string sParam = string.Empty;
			        sParam += Application.loadedLevelName + ";";
			        sParam += CampaignsController.Instance.getActiveCampaign().name + ";";
			        sParam += CampaignsController.Instance.getActiveCampaign().getSelectedLevel().name;

                    EventManager.SendEvent(GlobalEvents.UIShowMainMenuWithDeckEditor, sParam);
                }
                else if(btnId == 1)
                {
                    TryStartLevel();
                }
            });
        }
        else
        {
            TryStartLevel();
        }			
	}

    void OnCancel(object param)
    {
        CloseWindow();		
    }
    /// <summary>
    /// Selects the level by name, refreshes the panels, then marks and selects the matching
    /// world-map point so the map follows the dialog.
    /// </summary>
    void Selectlevel(string name)
    { 
        CampaignsController.Instance.getActiveCampaign().selectLevel(name);
        UpdateSelectedLevelInfo();
        var point = m_worldMap.FindPointByName(name);
        m_worldMap.ActivePoint = point;
        point.SelectMe();
    }
	/// <summary>
	/// Moves the selection to the nearest earlier level that is neither Locked nor Passed, then
	/// sets the arrows. count limits the total number of skips across both scans to the array
	/// length.
	/// </summary>
	void OnPrevLevel(object param)
	{
        var currentLvl = CampaignsController.Instance.getActiveCampaign().getSelectedLevel();
        LevelDescriptor[] lvls = CampaignsController.Instance.getActiveCampaign().getAllLevels();
        int idx = Array.FindIndex(lvls, (LevelDescriptor x)=>{return x == currentLvl;});
        int newIdx = idx - 1;
        
        // idx 1 means the step lands on index 0, so the left arrow is disabled before any scan.
        if(idx == 1)
        {
            LeftArrowButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            LeftArrowButton.GetComponent<Button>().interactable = true;
        }
        
        // Returns when the current level is index 0, or is not found (idx -1), because there is
        // nothing earlier to select.
        if(newIdx < 0)
        {
            return;
        }
        
        int count = lvls.Length;
        // Example: with levels [Open, Passed, Locked, Current], idx is 3. newIdx goes 2 (Locked),
        // then 1 (Passed), then 0 (Open), so level 0 is selected and the left arrow turns off.
        while((lvls[newIdx].locationType == LocationType.Locked || lvls[newIdx].locationType == LocationType.Passed) && count > 0)
    	{
			--count;
            --newIdx;
            if(newIdx < 0)
            {
                return;
            }
        }
        Selectlevel((lvls[newIdx]).name);
        RightArrowButton.GetComponent<Button>().interactable = true;
        
        if(newIdx == 0)
        {
            LeftArrowButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            // Looks one step further back. The left arrow stays enabled only if another selectable
            // level exists before the new one.
            --newIdx;
            while((lvls[newIdx].locationType == LocationType.Locked || lvls[newIdx].locationType == LocationType.Passed) && count > 0)
            {
                --count;
                --newIdx;
                if(newIdx < 0)
                {
                    LeftArrowButton.GetComponent<Button>().interactable = false;
                    return;
                }
            }
            LeftArrowButton.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Sets the arrow states for the current selection without moving it. An arrow is disabled at
    /// the array end, or when every level beyond the current one in that direction is Locked or
    /// Passed. Both scans share the count budget.
    /// </summary>
    void UpdateArrowButtons()
    {
        if(RightArrowButton == null || LeftArrowButton == null)
        {
            return;
        }
        
        RightArrowButton.GetComponent<Button>().interactable = true;
        LeftArrowButton.GetComponent<Button>().interactable = true;
        
        var currentLvl = CampaignsController.Instance.getActiveCampaign().getSelectedLevel();
        LevelDescriptor[] lvls = CampaignsController.Instance.getActiveCampaign().getAllLevels();
        int idx = Array.FindIndex(lvls, (LevelDescriptor x)=>{return x == currentLvl;});
        bool left = true;
        bool right = true;
        int newIdx = 0;
        int count = lvls.Length;
        
        // At index 0 there is nothing to the left, so the left scan is skipped.
        if(idx == 0)
        {
            LeftArrowButton.GetComponent<Button>().interactable = false;
            left = false;
        }
        
        if(idx == lvls.Length - 1)
        {
            RightArrowButton.GetComponent<Button>().interactable = false;
            right = false;
        }
        
        if(left)
        {
            newIdx = idx - 1;
            while((lvls[newIdx].locationType == LocationType.Locked || lvls[newIdx].locationType == LocationType.Passed) && count > 0)
            {
                --count;
                --newIdx;
                if(newIdx < 0)
                {
                    LeftArrowButton.GetComponent<Button>().interactable = false;
                    break;
                }
            }
        }
        
        if(right)
        {
            // Scans forward from the next index. The right arrow is disabled only if the scan runs
            // off the end of the array.
            newIdx = idx + 1;
            while((lvls[newIdx].locationType == LocationType.Locked || lvls[newIdx].locationType == LocationType.Passed) && count > 0)
            {
                --count;
                ++newIdx;
                if(newIdx == lvls.Length)
                {
                    RightArrowButton.GetComponent<Button>().interactable = false;
                    break;
                }
            }
        }
    }
	
	/// <summary>
	/// Works like OnPrevLevel toward higher indices. Stepping past the last level, or finding only
	/// Locked or Passed levels ahead, returns without changing the selection.
	/// </summary>
	void OnNextLevel(object param)
	{
        var currentLvl = CampaignsController.Instance.getActiveCampaign().getSelectedLevel();
        LevelDescriptor[] lvls = CampaignsController.Instance.getActiveCampaign().getAllLevels();
        int idx = Array.FindIndex(lvls, (LevelDescriptor x)=>{return x == currentLvl;});
        int newIdx = idx + 1;
        
        if(newIdx == lvls.Length)
        {
            return;
        }
        
        int count = lvls.Length;
        while((lvls[newIdx].locationType == LocationType.Locked || lvls[newIdx].locationType == LocationType.Passed) && count > 0)
    	{
			--count;
            ++newIdx;
            if(newIdx == lvls.Length)
            {
                return;
            }
        }
        Selectlevel((lvls[newIdx]).name);
        
        LeftArrowButton.GetComponent<Button>().interactable = true;
        
        // When the step lands on the last index, the right arrow must turn off.
        if(newIdx == lvls.Length - 1)
        {
            RightArrowButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            // Looks one step further ahead to decide whether another right step would find a
            // selectable level.
            ++newIdx;
            while((lvls[newIdx].locationType == LocationType.Locked || lvls[newIdx].locationType == LocationType.Passed) && count > 0)
            {
                --count;
                ++newIdx;
                if(newIdx == lvls.Length)
                {
                    RightArrowButton.GetComponent<Button>().interactable = false;
                    return;
                }
            }
            RightArrowButton.GetComponent<Button>().interactable = true;
        }
	}
	
	void OnShowCardsReward(object param)
	{
		m_cardRewardListDialog.gameObject.SetActive(true);
	}    
    
    /// <summary>
    /// Only the first RewardMoney in the list counts. A positive amount shows the silver panel with
    /// that amount; a zero or negative amount, or no such reward, hides it.
    /// </summary>
    void UpdateMoneyRewards(List<RewardBase> rewards)
    {
        foreach (var reward in rewards)
        {
            var rm = reward as RewardMoney;
            if (rm != null)
            {
                if (rm.Amount > 0)
                {
                    UIUtils.SetTextOnChild(m_awardPanelSilverMoney.transform, rm.Amount.ToString());
                    m_awardPanelSilverMoney.gameObject.SetActive(true);
                    return;
                }
                // A non-positive first money reward ends the scan, so later money rewards are not
                // read.
                break;
            }
        }
        m_awardPanelSilverMoney.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Same rule as the silver panel: the first RewardGoldenMoney decides whether the golden panel
    /// is shown.
    /// </summary>
    void UpdateGoldenMoneyRewards(List<RewardBase> rewards)
    {
        foreach (var reward in rewards)
        {
            var rm = reward as RewardGoldenMoney;
            if (rm != null)
            {
                if (rm.Amount > 0)
                {
                    UIUtils.SetTextOnChild(m_awardPanelGoldenMoney.transform, rm.Amount.ToString());
                    m_awardPanelGoldenMoney.gameObject.SetActive(true);
                    return;
                }
                break;
            }
        }
        m_awardPanelGoldenMoney.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Adds up the card IDs over all RewardCard entries. A random-card reward sets the total to 1,
    /// dropping what was summed so far, and later fixed entries add to it. For example, [3 IDs,
    /// random, 2 IDs] shows 3.
    /// </summary>
    void UpdateCardsRewards(List<RewardBase> rewards)
    {
        int count = 0;
        foreach (var reward in rewards)
        {
            var rc = reward as RewardCard;
            if (rc != null)
            {
                if(rc.RandomCard)
                {
                    count = 1;		
                }
                else
                {
                    count += rc.CardIDs.Count;
                }
            }
        }
        if (count > 0)
        {
            UIUtils.SetTextOnChild(m_awardPanelCards.transform, count.ToString());
            m_awardPanelCards.gameObject.SetActive(true);
        }
        else
        {
            m_awardPanelCards.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// The first RewardBooster decides the panel. A positive count is shown; otherwise the panel is
    /// hidden.
    /// </summary>
    void UpdateBoosterRewards(List<RewardBase> rewards)
    {
        foreach (var reward in rewards)
        {
            var rc = reward as RewardBooster;
            if (rc != null)
            {
                if (rc.Count > 0)
                {
                    UIUtils.SetTextOnChild(m_awardPanelBooster.transform, rc.Count.ToString());
                    m_awardPanelBooster.gameObject.SetActive(true);
                    return;
                }
                break;
            }
        }
        m_awardPanelBooster.gameObject.SetActive(false);
    }        
}
