/*
 * Stores the scene name, game world name and parameter string for the next level, then switches to
 * the LoadingScreen scene. The stored values are read back through the properties.
 * ParametersAsArray splits the parameter string on spaces, commas and semicolons and drops empty
 * entries.
 */
using UnityEngine;

public class LevelLoadController
{
	private string sceneName;
	private string gameWorldName = "GameWorld";
	private string parameters = string.Empty;

	public string SceneName {
		get { return sceneName; }
	}

	public string GameWorldName {
		get { return gameWorldName; }
	}

	public string Parameters {
		get { return parameters; }
	}

	private static readonly char[] parametersSeparators = {' ', ',', ';'};
	public string[] ParametersAsArray {
		get { return parameters.Split(parametersSeparators, System.StringSplitOptions.RemoveEmptyEntries); }
	}

	public PlayerDescription[] PlayerDescriptions { get; set; }

	public int LocalPlayerId { get; set; }

	public void LoadLevel(string sceneName, string InGameWorldName, string InParameters = "")
	{
		DebugExtension.Log(">>>>>>>>>>>>LOAD LEVEL: " + sceneName);
		gameWorldName = InGameWorldName;
		parameters = InParameters;
		this.sceneName = sceneName;
		Application.LoadLevel("LoadingScreen");
	}    

    public void FinishLevelLoading()
	{
		if (ApplicationSettings.EnableSounds && MusicStarter.Instance != null)
			MusicStarter.Instance.PlayFirstMusic();
	}
	
	public void LeaveLevel()
	{
	}

	public void ReloadLevel()
	{
		// Reloading keeps the scene and world but discards the previous parameters.
		LoadLevel(sceneName, gameWorldName, string.Empty);
	}
}
