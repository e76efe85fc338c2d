/*
 * Loads the main scene as soon as this component starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StarterLoader : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
        SceneManager.LoadScene((int)ClientConstValues.Scenes.Main);
    }
}
