/// <summary>
/// Hides the persistent wait screen when this component starts.
/// </summary>
public class HideWaitScreenOnStart : UnityEngine.MonoBehaviour
{
	private void Start()
	{
		GlobalControllers.Instance.PersistentGUIController.HideWaitScreen();
	}
}
