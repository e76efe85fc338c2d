using UnityEngine;

/// <summary>
/// Click sound of a button: Play() plays soundId through the audio controller, unless sounds
/// are switched off in ApplicationSettings.
/// </summary>
public class ButtonSound : MonoBehaviour
{
	[SerializeField]
	private string soundId = "button_click";

	public void Play()
	{
		if (ApplicationSettings.EnableSounds && !string.IsNullOrEmpty(soundId))
		{
			AudioController.Play(soundId);
		}
	}
}
