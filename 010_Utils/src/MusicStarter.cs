using UnityEngine;

/// <summary>
/// Scene component that starts the scene's music once its level has loaded
/// (LevelLoadController.FinishLevelLoading). Instance is null in scenes without one.
/// </summary>
public class MusicStarter : MonoBehaviour
{
	/// <summary>
	/// Audio ID of the first track; it belongs to the "Music" audio category, so
	/// AudioController.StopMusic stops it.
	/// </summary>
	[SerializeField]
	private string firstMusicId = string.Empty;

	public static MusicStarter Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Plays the first track unless it is already playing or none is set.
	/// </summary>
	public void PlayFirstMusic()
	{
		if (!string.IsNullOrEmpty(firstMusicId) && !AudioController.IsPlaying(firstMusicId))
		{
			AudioController.Play(firstMusicId);
		}
	}
}
