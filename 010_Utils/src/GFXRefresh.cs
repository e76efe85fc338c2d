/*
 * Marks the sibling Image and Text fully dirty every frame, so Unity UI rebuilds them.
 */
using UnityEngine;
using UnityEngine.UI;

public class GFXRefresh : MonoBehaviour
{
	
	private Image	img;
	private Text	text;
	
	void Start()
	{
		img		= GetComponent<Image>();
		text	= GetComponent<Text>();
	}
	
	void Update()
	{
		if(img != null) {
			img.SetAllDirty();
		}

		if(text != null) {
			text.SetAllDirty();
		}
	}
}
