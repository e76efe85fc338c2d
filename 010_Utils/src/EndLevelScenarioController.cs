/*
 * Runs the end-of-level sequence. Init loads a prefab from Resources/EndScenes, named by the level
 * match, and collects the scenario objects of its EndLevelScenario component. StartScenario then
 * picks the first scenario whose IsScenarioGranted accepts the win status. Update, called with the
 * elapsed time, drives that scenario until IsScenarioEnd and then raises the game-end observer
 * once with the stored win status. Init must run before StartScenario, and StartScenario before
 * Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndLevelScenarioController
{
    /// <summary>
    /// Scenarios in prefab order; null when no configuration was found, in which case StartScenario
    /// finds none.
    /// </summary>
    private List<ELBaseScenario> scanaries;

    private ELBaseScenario currentScenario;
    
    private Observer<bool> gameEndObserver;
    
    private GameConditionsController gameConditionsController;

    private bool inProgress;
    private bool winStatus;

    private EndLevelScenario scenarioContainer;
    
    public EndLevelScenarioController()
    {
        gameConditionsController = null;
    }

    public void Init(LevelMatch levelMath)
    {
        scanaries = null;
        currentScenario = null;
        inProgress = false;
        gameConditionsController = BattleControllers.GetGameConditionsController();

        string configName = levelMath.EndLevelScenario; 
        Configure(configName);

        if (scanaries != null)
        {
            for(int i = 0; i < scanaries.Count; ++i)
            {
                scanaries[i].Init();
            }
        }
    }
    
    public void Configure(string configurationName)
    {
        scenarioContainer = null;
        // Example: the name "Final" loads "EndScenes/Final". When the prefab or its component is
        // missing, scanaries keeps its previous value, which Init has already set to null.
        GameObject obj = Resources.Load<GameObject>("EndScenes/"+configurationName);
        if (obj != null)
        {
            scenarioContainer = obj.GetComponent<EndLevelScenario>();
        }

        if (scenarioContainer != null)
        {
            scanaries = new List<ELBaseScenario>();

            for(int i = 0; i < scenarioContainer.descs.Count; ++i)
            {
                scanaries.Add(scenarioContainer.descs[i].baseScenario);
            }
        }
        else
        {
            DebugExtension.Log("End scenario not found!");
        }
    }

    public void DeInit()
    {
        gameConditionsController = null;
    }
    
    public void StartScenario(bool _winStatus, Observer<bool> _gameEndObserver)
    {
        currentScenario = null;
        int i = 0;
        if (scanaries != null)
        {
            // The first granted scenario wins, so list order sets priority.
            while (currentScenario == null && i < scanaries.Count)
            {
                if (scanaries[i].IsScenarioGranted(_winStatus))
                {
                    currentScenario = scanaries[i];
                }
                else
                {
                    i++;
                }
            }
        }
        
        gameEndObserver = _gameEndObserver;
        winStatus = _winStatus;
        inProgress = true;
        // When no scenario was granted, inProgress is still set, so the next Update raises the end
        // event at once.
        if (currentScenario != null)
        {
            currentScenario.Prepare(_winStatus);
        }
    }
    
    public bool IsScenarionInProgress()
    {
        return inProgress;
    }
    
    public void Update(float timePassed)
    {
        if (inProgress)
        {
            if (currentScenario != null)
            {
                currentScenario.MyUpdate(timePassed);
                
                // The end event is raised on the same Update in which the scenario reports its
                // end, and inProgress then stops further calls.
                inProgress = !currentScenario.IsScenarioEnd();

                if (!inProgress)
                {
                    gameEndObserver.RaiseEvent(winStatus);
                    inProgress = false;
                }
            }
            else
            {
                gameEndObserver.RaiseEvent(winStatus);
                inProgress = false;
            }
        }
    }
}
