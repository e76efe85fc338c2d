using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TextUtils;
    
/// <summary>
/// OnClick event of the buttons in MessageBox is sent only if WeakDelegate is set
/// 
/// You can use it like:
/// 
/// public MessageBoxClient MBClient;
/// 	public void ShowMessage()
/// {
/// 	WeakDelegate<int> OnClick = HandleMessageBoxClick;
/// 	MBClient.ShowBox("Some label",UIMessageBox.BtnOk,OnClick);
/// }
/// 
/// public void HandleMessageBoxClick(int button)
/// {
/// 	Debug.Log("OnClick " + button);
/// }
/// 
/// 
/// </summary>
public class UIMessageBox : MonoBehaviour
{
	public const int BtnOk     = 1;
	public const int BtnYes    = 2;
	public const int BtnNo     = 4;
	public const int BtnCancel = 8;
	public const int BtnToBattle = 16;
	public const int BtnToDeck = 32;


	[SerializeField]
	TextLocalization textField;
	[SerializeField]
	TextTokenManager tokenMngr;

	[SerializeField]
    GameObject okButton;

	[SerializeField]
    GameObject cancelButton;

	[SerializeField]
    GameObject yesButton;

	[SerializeField]
    GameObject noButton;

	[SerializeField]
	Image	 backShadow;
	float	 shadowedAlpha;

	string labelStr = string.Empty;

	WeakDelegate<int> onClickDelegate;

	public string Label
	{
		get
		{
			return labelStr;
		}
	}
	void Awake()
	{
		shadowedAlpha = backShadow.color.a;
	}

	public void ShowBox(string labelID, int buttonsSet = BtnOk, WeakDelegate<int> buttonPressHandler = null, bool shadow = true, Dictionary<string, object> tokens = null)
	{
		if (shadow)
		{
			backShadow.color = new Color(backShadow.color.r, backShadow.color.g, backShadow.color.b, shadowedAlpha);
		}
		else
		{
			// Near-zero alpha (1/255) instead of 0, so the shadow image stays in place while
			// looking invisible.
			backShadow.color = new Color(backShadow.color.r, backShadow.color.g, backShadow.color.b, 0.003921569f);
		}

		gameObject.SetActive(true);
        // All buttons are hidden first, so only the flags passed in this call show buttons.
        okButton.SetActive(false);
        cancelButton.SetActive(false);
        yesButton.SetActive(false);
        noButton.SetActive(false);

		onClickDelegate = buttonPressHandler;

        if ((buttonsSet & BtnOk) != 0)
        {
            okButton.SetActive(true);
            okButton.GetComponentInChildren<TextLocalization>().TextID = "ID_OK";
        }

        if ((buttonsSet & BtnCancel) != 0)
        {
            cancelButton.SetActive(true);
            cancelButton.GetComponentInChildren<TextLocalization>().TextID = "ID_CANCEL";
        }

        if ((buttonsSet & BtnYes) != 0)
        {
            yesButton.SetActive(true);
            yesButton.GetComponentInChildren<TextLocalization>().TextID = "ID_YES";
        }

        if ((buttonsSet & BtnNo) != 0)
        {
            noButton.SetActive(true);
        }

		// BtnToBattle reuses the OK button and BtnToDeck reuses the Yes button, with their own
		// labels; they take over those buttons' labels when combined with BtnOk or BtnYes.
		if ((buttonsSet & BtnToBattle) != 0)
		{
			okButton.SetActive(true);            
			okButton.GetComponentInChildren<TextLocalization>().TextID = "ID_DECK_IS_NOT_FULL_TO_BATLE";
		}

		if ((buttonsSet & BtnToDeck) != 0)
		{
			yesButton.SetActive(true);           
			yesButton.GetComponentInChildren<TextLocalization>().TextID = "ID_DECK_IS_NOT_FULL_TO_DECK";
		}

		textField.TextID = labelID;
		labelStr = labelID;
		// Tokens are added to the manager as given; entries from earlier calls are not cleared
		// here.
		if(tokens != null)
		{
			foreach (string key in tokens.Keys)
			{
				tokenMngr.SetToken(key, tokens[key]);
			}
		}
	}

	/// <summary>
	/// Hides message box
	/// </summary>
	public void HideBox()
    {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Checks if message box visible
	/// </summary>
	/// <returns><c>true</c> if message box visible or <c>false</c> if not</returns>
	public bool IsBoxVisible()
	{
		return gameObject.activeSelf;
	}

	/// <summary>
	/// Put id of button wich was pressed in onClickDelegate and hids message box. Do not use it manually
	/// </summary>
	public void OnClick(int buttonId)
    {
		gameObject.SetActive(false);
		// The handler is cleared before it is called, so a handler that opens a new box keeps its
		// new delegate, and a second click cannot call the old one.
		WeakDelegate<int> del = onClickDelegate;
		onClickDelegate = null;
		if(del != null) del.Invoke(buttonId);
	}

}
