using UnityEngine;
using UnityEngine.UI;

public class TempSceneSwitcher : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Placeholder button handler that only shows a message box.
	/// </summary>
	public void SocialButtonPressed()
	{
		GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_COMING_SOON", 1);
	}
}
