/*
 * Shows a price string together with a currency icon that matches the money type.
 */
using UnityEngine;
using UnityEngine.UI;


public class UICost : MonoBehaviour 
{
	[SerializeField]
	private Text 		        textValue;

	[SerializeField] 
	private GameObject 	        skullObj;
    
	[SerializeField]
	private GameObject 	        creditObj;

	//===================================================
	//           Public functions
	//===================================================
	public void SetCost(Money.InternalType mt, string priceStr)
	{
		textValue.text = priceStr;
        // Marks the text graphic for rebuild so the new price is redrawn.
        textValue.SetAllDirty();
        
        // Types other than Credits and Skulls leave both icons as they were. A missing icon
        // reference is skipped.
        switch (mt)
		{
			case Money.InternalType.Credits:
				if( skullObj != null) skullObj.SetActive(false);
				if( creditObj != null) creditObj.SetActive(true);
				break;
			case Money.InternalType.Skulls:
				if( skullObj != null) skullObj.SetActive(true);
				if (creditObj != null) creditObj.SetActive(false);
				break;
		}
	}
}
