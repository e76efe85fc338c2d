/*
 * Writes the wave timer into this object's Text. Between waves it shows the time to the next wave
 * as MM:SS; during a wave it shows a blinking "--:--".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WaveTimeUpdater : MonoBehaviour
{
	private Text textComponent;
	private GameWaveController waveController;
	private float blinktimer;

	private void Start ()
	{
		textComponent = GetComponent<Text>();
		waveController = BattleControllers.GetGameWaveController();
		blinktimer = 0f;
	}

	private void Update()
    {
        if (waveController != null)
        {
            if (waveController.IsWaveInProgress())
            {
				blinktimer = blinktimer + Time.deltaTime;
				TimeSpan ts = TimeSpan.FromSeconds(blinktimer);
				// blinktimer counts time since the wave started, so "--:--" shows in the second
				// half of each second and the text is blank in the first half.
				if(ts.Milliseconds > 500)
					SetText("--:--");
				else
					SetText(String.Empty);
            }
            else
            {
                float secondLeft = waveController.GetTimeToNextWave();
                TimeSpan ts = TimeSpan.FromSeconds(secondLeft);
                // For example, 75.4 seconds shows as 01:15.
                string timeToNextWave = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
                SetText(timeToNextWave);
				blinktimer = 0f;
            }
        }
    }

    private void SetText(string text) {
        // The text is assigned only when it differs from what is already shown.
        if (textComponent.text != text) {
            textComponent.text = text;
        }
    }
}
