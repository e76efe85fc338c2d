/*
 * Each frame, hides its own game object while the loaded scene is map_tutorial_template and shows
 * it in any other scene.
 */
using UnityEngine;

public class SetActiveButRestart : MonoBehaviour 
{
	string scene;
	
	void Update()
	{
		scene = GetCurrentSceneName();
		
		if(scene == "map_tutorial_template")
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}
		
	}
	
	private string GetCurrentSceneName()
	{
		string currentScene = Application.loadedLevelName;
		return currentScene;
	}
}
