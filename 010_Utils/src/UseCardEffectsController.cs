/*
 * Plays the on-screen effect of using a card. A copy of the card closes through
 * CardClosingAnimation while a MeshEffectsController shows a mesh effect at the same spot. Start
 * clones the card and effects objects, measures the panels as fractions of the canvas pixel size,
 * then deactivates this object. StartEffect reactivates it, picks the effect variant from the card
 * and the local player's battle phase, and starts both. onExtraEffect plays a follow-up for money
 * cards, RestoreText resets the text panel, and OnCardClosed hides this object again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions;

public class UseCardEffectsController : MonoBehaviour
{
	[SerializeField]
	private HudCardController card;

	[SerializeField]
	private RectTransform cardPanel;

	[SerializeField]
	private RectTransform textPanel;

	[SerializeField]
	private RectTransform MeshEffectPanel;

	[SerializeField]
	private MeshEffectsController controller;

	private Camera UICamera;

	private Color originalTextColor;

	private int originalTextSize;

	private Vector2 canvasSize;

	private float Width;

	private float Height;

	private float halfHeight;

	private Vector2 clipSize;

	private Vector2 size;

	private Text text;

	private Player player;

	private CardDescription.HudEffect curentEffectType;

	private CardDescription.HudEffect extraEffect = CardDescription.HudEffect.noEffect;

	private void Start()
	{
		// The serialized card and controller are prefabs, and the new instances replace them in
		// the fields.
		GameObject cardObject = (GameObject)UnityEngine.Object.Instantiate(((Component)card).gameObject);
		cardObject.transform.SetParent(((Component)cardPanel).transform);
		cardObject.transform.localScale = Vector3.one;
		card = cardObject.GetComponent<HudCardController>();
		RectTransform rectTransform = ((Component)((Component)card).gameObject.transform).GetComponent<RectTransform>();
		rectTransform.anchoredPosition3D = Vector3.zero;
		GameObject effectsObject = (GameObject)UnityEngine.Object.Instantiate(((Component)controller).gameObject);
		effectsObject.transform.localScale = Vector3.one;
		effectsObject.transform.position = new Vector3(0f, -100f, 0f);
		controller = effectsObject.GetComponent<MeshEffectsController>();
		controller.ConfigureVideoSettings();
		Canvas canvas = ((Component)this).gameObject.FindInParents<Canvas>();
		canvasSize = new Vector2(canvas.pixelRect.width, canvas.pixelRect.height);
		Vector3[] array = new Vector3[4];
		MeshEffectPanel.GetWorldCorners(array);
		// Mesh panel size as a fraction of the canvas. For example, a 480 by 270 span on a 1920 by
		// 1080 canvas gives (0.25, 0.25).
		size = new Vector2(Mathf.Abs(array[0].x - array[2].x) / canvasSize.x, Mathf.Abs(array[0].y - array[2].y) / canvasSize.y);
		RectTransform selfRect = ((Component)this).transform as RectTransform;
		selfRect.GetWorldCorners(array);
		clipSize = new Vector2(Mathf.Abs(array[0].x - array[2].x), Mathf.Abs(array[0].y - array[2].y));
		// halfHeight is taken before clipSize is divided, so it stays in world-corner units.
		halfHeight = clipSize.y / 2f;
		clipSize.x /= canvasSize.x;
		clipSize.y /= canvasSize.y;
		text = ((Component)textPanel).GetComponent<Text>();
		originalTextColor = ((Graphic)text).color;
		// Saved for RestoreText. The object is then hidden until StartEffect, after the
		// measurements above are taken.
		originalTextSize = text.fontSize;
		((Component)this).gameObject.SetActive(false);
		PlayersController playersController = BattleControllers.GetPlayersController();
		player = playersController.GetLocalPlayer();
		GameObject cameraObject = GameObject.Find("UICamera");
		if ((bool)cameraObject)
		{
			UICamera = cameraObject.GetComponent<Camera>();
		}
	}

	public void StartEffect(CardDescription descr, Vector3 position)
	{
		((Component)this).gameObject.SetActive(true);
		((Component)this).GetComponent<Animation>()["CardClosingAnimation"].time = 0f;
		((Component)card).gameObject.SetActive(true);
		card.SetCard(descr);
		curentEffectType = descr.hudEffect;
		extraEffect = CardDescription.HudEffect.noEffect;
		Debug.Log((object)("StartEffect: position: " + position + ", cs: " + canvasSize));
		if ((bool)UICamera)
		{
			// Scales canvas pixels to the camera's pixel size, placed just inside the far clip
			// plane. For example, (960, 540) on a 1920 by 1080 canvas with a 1280 by 720 camera
			// gives (640, 360).
			Vector3 vector = UICamera.ScreenToWorldPoint(new Vector3(position.x / canvasSize.x * (float)UICamera.pixelWidth, position.y / canvasSize.y * (float)UICamera.pixelHeight, UICamera.farClipPlane - 1f));
			((Component)this).transform.position = vector;
			Debug.Log((object)("Calculated: " + vector + " UICamera.pixelWidth:" + UICamera.pixelWidth + " UICamera.pixelHeight:" + UICamera.pixelHeight));
		}
		((Component)textPanel).gameObject.SetActive(false);
		// Money shows the "+credits" text, moves into extraEffect and passes noEffect to the mesh;
		// such cards must carry an ASCardAddCredits action script. NoPhase and PhaseUp take their
		// 2 or 12 variant in MyDefendPhase and their 3 or 23 variant from CpuDefendPhase onward;
		// otherwise they stay as they are. MoneyX2 plays as the mesh effect and is also kept as
		// the extra effect.
		switch (curentEffectType)
		{
		case CardDescription.HudEffect.Money:
		{
			((Component)textPanel).gameObject.SetActive(true);
			extraEffect = curentEffectType;
			curentEffectType = CardDescription.HudEffect.noEffect;
			int credits = (descr.actionScript as ASCardAddCredits).credits;
			((Component)textPanel).GetComponent<Text>().text = "+" + credits;
			break;
		}
		case CardDescription.HudEffect.NoPhase:
			if (player.Phase == BattlePhase.MyDefendPhase)
			{
				curentEffectType = CardDescription.HudEffect.noPhase2;
			}
			else if (player.Phase >= BattlePhase.CpuDefendPhase)
			{
				curentEffectType = CardDescription.HudEffect.noPhase3;
			}
			break;
		case CardDescription.HudEffect.PhaseUp:
			if (player.Phase == BattlePhase.MyDefendPhase)
			{
				curentEffectType = CardDescription.HudEffect.PhaseUp12;
			}
			else if (player.Phase >= BattlePhase.CpuDefendPhase)
			{
				curentEffectType = CardDescription.HudEffect.PhaseUp23;
			}
			break;
		case CardDescription.HudEffect.MoneyX2:
			extraEffect = curentEffectType;
			break;
		}
		// Shifts the point up by halfHeight, then converts it to canvas fractions for the mesh
		// controller, which runs for the length of the closing animation.
		position.y += halfHeight;
		position.x /= canvasSize.x;
		position.y /= canvasSize.y;
		controller.ActivateEffect(curentEffectType, position, size, ((Component)this).GetComponent<Animation>()["CardClosingAnimation"].length, clipSize);
		((Component)this).GetComponent<Animation>().Play("CardClosingAnimation");
	}

	/// <summary>
	/// Plays the extra effect stored by StartEffect. extraEffect is not reset here; StartEffect
	/// clears it for each new card.
	/// </summary>
	public void onExtraEffect()
	{
		switch (extraEffect)
		{
		case CardDescription.HudEffect.Money:
			// Runs only when StartEffect showed the text. Moving it out of this object, keeping
			// its world position, keeps it visible when OnCardClosed deactivates this object.
			if (((Component)textPanel).gameObject.activeSelf)
			{
				((Component)textPanel).transform.SetParent(((Component)this).transform.parent, true);
				((Component)textPanel).GetComponent<Animation>().Play("TextStartAnimation");
			}
			break;
		case CardDescription.HudEffect.MoneyX2:
		{
			Canvas canvas = ((Component)this).gameObject.FindInParents<Canvas>();
			HudMoneyButton componentInChildren = ((Component)canvas).GetComponentInChildren<HudMoneyButton>();
			if (componentInChildren != null)
			{
				componentInChildren.PlayAddMoneyAnimation(null);
			}
			break;
		}
		}
	}

	public void RestoreText()
	{
		((Graphic)text).color = originalTextColor;
		text.fontSize = originalTextSize;
		textPanel.anchoredPosition = Vector2.zero;
	}

	public void OnCardClosed()
	{
		((Component)this).gameObject.SetActive(false);
	}
}
