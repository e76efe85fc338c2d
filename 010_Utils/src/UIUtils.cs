/*
 * Static UI helpers for three jobs: setting the text of the first child that has a Text,
 * instantiating a prefab under a parent with a reset local transform, and checking whether an
 * element lies horizontally within a scroll rect's visible span.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUtils : MonoBehaviour
{
	/// <summary>
	/// Searches direct children only. Returns the updated Text, or null when no child has one.
	/// </summary>
	public static Text SetTextOnChild(Transform parentTransform, string textToSet)
	{
		foreach (Transform parentTransform2 in parentTransform)
		{
			Text component = ((Component)parentTransform2).GetComponent<Text>();
			if (component != null)
			{
				component.text = textToSet;
				return component;
			}
		}
		return null;
	}

	/// <summary>
	/// An empty name means the prefab's own name is used. Local position, rotation and scale are
	/// reset after parenting, so the instance's previous world transform does not carry over.
	/// </summary>
	public static GameObject CreateUIElementFromPrefab(GameObject prefab, GameObject root, string name = "")
	{
		GameObject gameObject = Object.Instantiate(prefab, Vector3.zero, Quaternion.Euler(0f, 0f, 0f)) as GameObject;
		if (name == string.Empty)
		{
			name = ((Object)prefab).name;
		}
		((Object)gameObject).name = name;
		gameObject.transform.SetParent(root.transform);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localEulerAngles = Vector3.zero;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		return gameObject;
	}

	/// <summary>
	/// Compares x only, with positions shifted by half the content width. Example: content width
	/// 1000, offsetMin.x -600 and offsetMax.x 0 give hiddenWidth 400 and a visible span from 600 to
	/// 1000. An element at x 300 with width 100 spans 750 to 850 and counts as visible.
	/// </summary>
	public static bool IsObjectVisibleInScrollrect(GameObject _object, ScrollRect scrollRect)
	{
		RectTransform component = _object.GetComponent<RectTransform>();
		float hiddenWidth = scrollRect.content.rect.width - (scrollRect.content.offsetMax.x - scrollRect.content.offsetMin.x);
		float objectLeft = ((Transform)component).localPosition.x - component.rect.width / 2f + scrollRect.content.rect.width / 2f;
		float objectRight = ((Transform)component).localPosition.x + component.rect.width / 2f + scrollRect.content.rect.width / 2f;
		float visibleRight = scrollRect.content.rect.width - scrollRect.content.offsetMax.x;
		float visibleLeft = visibleRight - hiddenWidth;
		return objectLeft >= visibleLeft && objectRight <= visibleRight;
	}
}
