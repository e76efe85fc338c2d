/*
 * Plays a one-shot HUD card effect on a pooled object. It scales a backing sprite to a
 * viewport-sized area and shows the mesh effect matched to the effect type, clipped to a screen
 * rectangle. Then it fades everything out. ActivateEffect sets up the layout, then DisapearStart
 * caches the materials and starts a LeanTween fade from 1 to 0. OnDisapearingAnimation sends
 * onAnimationEnd on the first tween update and sets the alpha each frame. OnDisaperingAnimationEnd
 * resets colors and scale before returning the object to ObjectPoolController, so a reused
 * instance starts clean.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUDMeshAnimator : MonoBehaviour
{
	[SerializeField]
	private float disaperaingLength = 0.5f;
	[SerializeField]
	private GameObject back;
	[SerializeField]
	private float additionalDiaspearingDelay;
	[SerializeField]
	public GlobalEvents onAnimationEnd = GlobalEvents.CardUseAnimationFinished;
	/// <summary>
	/// keys and values are parallel lists: the effect at keys[i] is the GameObject at values[i].
	/// </summary>
	public List<CardDescription.HudEffect> keys = new List<CardDescription.HudEffect>();
	public List<GameObject> values = new List<GameObject>();

	private void Awake()
	{
		foreach (GameObject g in values)
		{
			g.SetActive(false);
		}
	}

	Material backMat;
	Material[] effectMats;
	Color[] initColors;
	Color backColor;
	GameObject effect;
	private float diaspearingDelay;
	bool startEventSend;

	/// <summary>
	/// The starting colors are cached so OnDisaperingAnimationEnd can put them back after the fade.
	/// </summary>
	private void DisapearStart()
	{
		backMat = back.GetComponent<SpriteRenderer>().material;
		if (effect != null)
		{
			if (effect.GetComponent<MeshRenderer>() == null)
			{
				MeshRenderer[] rs = effect.GetComponentsInChildren<MeshRenderer>();
				effectMats = new Material[rs.Length];
				initColors = new Color[rs.Length];
				for (int i = 0; i < rs.Length; i++)
				{
					effectMats[i] = rs[i].material;
					initColors[i] = rs[i].material.GetColor("_Color");
				}
			}
			else
			{
				effectMats = new Material[1];
				effectMats[0] = effect.GetComponent<MeshRenderer>().material;
				initColors = new Color[1];
				initColors[0] = effect.GetComponent<MeshRenderer>().material.GetColor("_Color");
			}
		}
		backColor = backMat.GetColor("_Color");
		LeanTween.value(gameObject, OnDisapearingAnimation, 1.0f, 0.0f, disaperaingLength).setDelay(diaspearingDelay).setOnComplete(OnDisaperingAnimationEnd);
		startEventSend = false;
	}

	private void OnDisapearingAnimation(float value)
	{
		// Sent once, on the first tween update, which comes when the fade starts, after the delay.
		if (!startEventSend)
		{
			if (onAnimationEnd != GlobalEvents.None)
				EventManager.SendEvent(onAnimationEnd);
			startEventSend = true;
		}
		Color normalColor;

		if (effect != null)
		{
			normalColor = effectMats[0].GetColor("_Color");
			foreach (Material m in effectMats)
			{
				normalColor = m.GetColor("_Color");
				// Effect alpha is only lowered, never raised, so a material that starts at 0.3
				// stays at 0.3 until the tween value drops below it.
				if (normalColor.a >= value)
					normalColor.a = value;
				m.SetColor("_Color",normalColor);
			}
		}

		normalColor = backMat.GetColor("_Color");
		normalColor.a = value;
		backMat.SetColor("_Color", normalColor);
	}

	private void OnDisaperingAnimationEnd()
	{
		back.SetActive(false);
		if (effect != null)
		{
			effect.SetActive(false);
			int i = 0;
			foreach (Material m in effectMats)
			{
				m.SetColor("_Color", initColors[i]);
				i++;
			}
		}
		backMat.SetColor("_Color", backColor);
		back.transform.localScale = Vector3.one;
		ObjectPoolController.Destroy(this.gameObject);
	}

	public void ActivateEffect(Camera cam, CardDescription.HudEffect effectType, Vector3 Position, Vector2 Size, float delay, Vector2 clipSize)
	{
		// Depth ends up two units before the camera's far plane minus one, at farClipPlane - 3
		// after the decrement below.
		Position.z = cam.farClipPlane - 2;

		RectTransform backRect = back.GetComponent<RectTransform>();
		if (backRect)
			backRect.position = cam.ViewportToWorldPoint(Vector3.zero);

		// Size is a viewport fraction; (0.5,0.5) on a 1920x1080 camera gives 960x540 pixels.
		Vector3 realSize = cam.ViewportToScreenPoint(Size);
		clipSize = (Vector2)cam.ViewportToScreenPoint(clipSize);
		// With additionalDiaspearingDelay 0 and delay 1, the fade starts 0.5 seconds after
		// activation.
		diaspearingDelay = additionalDiaspearingDelay + delay - 0.5f;
		Vector3 spriteSize = ((Transform)back.transform).GetComponent<Renderer>().bounds.size;
		Vector3 currentSize = cam.ScreenToWorldPoint(Vector3.zero);
		// Converts the sprite's world bounds into its pixel extent by offsetting from the world
		// point under the screen origin. A sprite spanning 480x270 pixels against a 960x540 target
		// gets a scale of (2,2).
		spriteSize = cam.WorldToScreenPoint(currentSize + spriteSize);
		Vector3 newScale = new Vector3(realSize.x / spriteSize.x, realSize.y / spriteSize.y, 1.0f);
		back.transform.localScale = newScale;
		Position.z -= 1;
		back.SetActive(true);
		effect = null;
		if (keys.IndexOf(effectType) >= 0)
		{
			effect = values[keys.IndexOf(effectType)];
			effect.SetActive(true);
			effect.transform.position = cam.ViewportToWorldPoint(Position);
			if (effect.GetComponent<Animation>() != null)
				effect.GetComponent<Animation>().Play("Take 001");
			else if (effect.GetComponentInChildren<Animation>() != null)
				effect.GetComponentInChildren<Animation>().Play("Take 001");

			Vector2 tmp;
			tmp = cam.WorldToScreenPoint(effect.transform.position);
			// A clipSize-sized pixel rectangle centred on the effect's screen position; its edges
			// go to the _top, _left, _right and _bottom shader floats.
			Rect look = new Rect(tmp.x - clipSize.x / 2, tmp.y - clipSize.y / 2, clipSize.x, clipSize.y);
			if (effect.GetComponent<MeshRenderer>() == null)
			{
				MeshRenderer[] rs = effect.GetComponentsInChildren<MeshRenderer>();
				for (int i = 0; i < rs.Length; i++)
				{
					rs[i].material.SetFloat("_top", look.yMax);
					rs[i].material.SetFloat("_left", look.xMin);
					rs[i].material.SetFloat("_right", look.xMax);
					rs[i].material.SetFloat("_bottom", look.yMin);
				}
			}
			else
			{
				Material m = effect.GetComponent<MeshRenderer>().material;
				m.SetFloat("_top", look.yMax);
				m.SetFloat("_left", look.xMin);
				m.SetFloat("_right", look.xMax);
				m.SetFloat("_bottom", look.yMin);
			}
		}

		DisapearStart();
	}
}
