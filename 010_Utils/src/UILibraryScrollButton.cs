/*
 * A paging button for UILibEditorLight. Every frame it greys its Image when IsCanNextPage reports
 * no page in the forwardFlag direction, and otherwise restores the colour it had in Awake. A press
 * asks for that page.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILibraryScrollButton : MonoBehaviour
{ 
	public UILibEditorLight libraryComponent;
	public bool forwardFlag;

	private Color normalColor;

	private Color disabledColor = Color.grey;

	private void Awake()
	{ 
		// The colour is captured before any tinting so the enabled state can be restored exactly.
		normalColor = GetComponent<Image>().color;
	}

	private void Start()
	{ 
		CheckDisabledState();
	}

	private void Update()
	{ 
		CheckDisabledState();
	}

	private void CheckDisabledState()
	{ 
		if (libraryComponent != null)
		{ 
			if (libraryComponent.IsCanNextPage(forwardFlag))
			{
				GetComponent<Image>().color = normalColor;

			} else
			{
				GetComponent<Image>().color = disabledColor;
			}
		}
	}

	public void OnPress()
	{
		if (libraryComponent != null)
		{
			libraryComponent.NextPage(forwardFlag);
		}
	}
}
