/*
 * While this component exists, each ShowNotEmplemented global event opens a message box with the
 * unimplemented-feature text key and an OK button.
 */
using UnityEngine;

public class UIShowUnimplementedMessage : MonoBehaviour
{
	void Start()
	{
		EventManager.Subsribe(GlobalEvents.ShowNotEmplemented, ShowUnimplementedMessage);
	}

	void OnDestroy()
	{
		EventManager.Unsubsribe(GlobalEvents.ShowNotEmplemented, ShowUnimplementedMessage);
	}
	
	public void ShowUnimplementedMessage(object sender)
	{
		GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_THIS_FEATURE_UNIMPLEMENTED", UIMessageBox.BtnOk, null, true, null);
	}
}
