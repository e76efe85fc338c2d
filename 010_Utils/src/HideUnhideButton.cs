/*
 * Toggles a target GameObject's active state and swaps a button sprite to match. Start and Update
 * both copy the target's current state, so changes made elsewhere are picked up each frame, while
 * OnClick flips it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideUnhideButton : MonoBehaviour
{
	[SerializeField] private GameObject controlledObject;
    [SerializeField] private Sprite onVisibleImage;
    [SerializeField] private Sprite onHiddenImage;
    [SerializeField] private GameObject buttonStateImageObject;
	
	private bool isVisible;
    private Image image;

	// Use this for initialization
	private void Start ()
	{
        if(buttonStateImageObject != null)
        {
            image = buttonStateImageObject.GetComponent<Image>();
        }
        isVisible = controlledObject.active;
        if (isVisible)
        {
            Show();
        }
        else
        {
            Hide();
        }

	}
	
	private void Hide()
	{
		controlledObject.SetActive(false);
		isVisible = false;
        // image stays null when no state image object is assigned, and then the sprite swap is
        // skipped.
        if (image)
        {
            image.sprite = onHiddenImage;
		}
	}

	private void Show()
	{
		controlledObject.SetActive(true);
		isVisible = true;
        if (image)
        {
            image.sprite = onVisibleImage;
		}
	}

	// Update is called once per frame
	private void Update ()
	{
		// Resyncs when something else activates or deactivates the target, so the sprite follows
		// within a frame.
		if (isVisible != controlledObject.active)
		{
			isVisible = controlledObject.active;
			if (isVisible)
			{
				Show();
			}
			else
			{
				Hide();
			}
		}
	}

	private void OnClick()
	{
		isVisible = !isVisible;
		if (isVisible)
		{
			Show();
		} else
		{
			Hide();
		}
	}
}
