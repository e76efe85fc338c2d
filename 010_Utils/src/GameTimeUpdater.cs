/*
 * Shows an mm:ss clock in a UI Text each frame until the game is over. It counts down to a
 * time-limit lose condition if one is set, otherwise to a time-limit win condition, otherwise it
 * shows elapsed time since the level started.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameTimeUpdater : MonoBehaviour
{
    private Text textComponent;

    private float timeLimit = 0f; 

    private bool win = false;


    private void Start()
    {
        textComponent = GetComponent<Text>();

        var lose = BattleControllers.GetGameConditionsController().GetConditionRT<GCTimeLimitLose>("timeLimit");
        var win = BattleControllers.GetGameConditionsController().GetConditionRT<GCTimeLimitWin>("timeLimit");

        // When both limits are positive, the lose limit wins; -1 marks that neither applies and
        // switches Update to elapsed time.
        if (lose > 0)
        {
            timeLimit = lose;
            this.win = false;
        }
        else if (win > 0)
        {
            timeLimit = win;
            this.win = true;
        }
        else
        {
            timeLimit = -1;
        }
    }


    string cacheBuffer;
    private void Update()
    {
        if (!BattleControllers.IsGameOver())
        {
            if(timeLimit == -1)
            {
                SetText(GameWorld.GetInstance().TimeSinceLevelStart);
                return;
            }
            else if(win)
            {
                // Remaining time is the limit minus the condition's running counter.
                SetText(timeLimit - BattleControllers.GetGameConditionsController().GetConditionRT<GCTimeLimitWin>("timeCounter"));
            }
            else
            {
                SetText(timeLimit - BattleControllers.GetGameConditionsController().GetConditionRT<GCTimeLimitLose>("timeCounter"));
            }
        }
    }


    void SetText(float time)
    {

        // Only the Minutes and Seconds components are shown, so 3725 seconds (1h 2m 5s) reads
        // 02:05.
        TimeSpan t = TimeSpan.FromSeconds(time);
        cacheBuffer = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        // The text is assigned only when it changes, which avoids rewriting the Text component
        // every frame.
        if (cacheBuffer != textComponent.text)
        {
            textComponent.text = cacheBuffer;
        }
    }
}
