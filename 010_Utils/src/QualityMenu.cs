/*
 * Mirrors the QualityController singleton's rendering, effects, geometry and texture settings on
 * four sliders, then writes slider moves back as quality levels. Start reads the current values
 * into slider positions 0 to 3, and 0 to 2 for rendering. Slider handlers only change controller
 * state, and OnClose applies the profile. The texture slider is capped at the maximum allowed
 * texture quality, with its background split into an enabled part and a disabled part.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualityMenu : UIDialogBase
{
	[SerializeField]
	private Slider renderingSlider;

	[SerializeField]
	private Slider effectsSlider;

	[SerializeField]
	private Slider geometrySlider;

	[SerializeField]
	private Slider texturesSlider;

	[SerializeField]
	private RectTransform texSliderSlideArea;

	[SerializeField]
	private RectTransform texSliderEnableBack;

	[SerializeField]
	private RectTransform texSliderDisableBack;

	[SerializeField]
	private RectTransform texSliderBackground;

	/// <summary>
	/// Init, called from Start, sets this field, and every slider handler depends on it.
	/// </summary>
	private Utils.Quality.QualityController qc;

	private void Init()
	{
		qc = SingletonMonoBehaviour<Utils.Quality.QualityController>.Instance;
		float renderQuality = qc.GetRenderQuality();
		// Render quality is bucketed: up to 0.5 gives 0, up to 0.75 gives 1, and above that gives
		// 2. A stored 0.6 shows as position 1 and becomes 0.75 once RenderingSliderChanged runs.
		if (renderQuality <= 0.5f)
		{
			renderingSlider.value = 0f;
		}
		else if (renderQuality > 0.5f && renderQuality <= 0.75f)
		{
			renderingSlider.value = 1f;
		}
		else
		{
			renderingSlider.value = 2f;
		}
		Utils.Quality.QualityState effectsQuality = qc.GetEffectsQuality();
		effectsSlider.value = QualityToFloat(effectsQuality);
		Utils.Quality.QualityState geometryQuality = qc.GetGeometryQuality();
		geometrySlider.value = QualityToFloat(geometryQuality);
		Utils.Quality.QualityState texturesQuality = qc.GetTexturesQuality();
		texturesSlider.value = QualityToFloat(texturesQuality);
		Utils.Quality.QualityState maxTexturesQuality = qc.GetMaxTexturesQuality();
		int texturesCeiling = (int)QualityToFloat(maxTexturesQuality);
		// A ceiling of 0 (VeryLow or an unmapped state) locks the slider. A ceiling of 3 (High)
		// keeps the full layout, and 1 or 2 shrinks it.
		if (texturesCeiling == 0)
		{
			texturesSlider.interactable = false;
		}
		else if (texturesCeiling != 3)
		{
			texturesSlider.maxValue = texturesCeiling;
			Rect rect = texSliderBackground.rect;
			// Example: background 300 wide and ceiling 2 give partWidth 100, an enabled back of
			// 200 and a disabled back of 100. The slide area is shrunk to two thirds of its own
			// width so the handle range matches maxValue.
			float partWidth = rect.width / 3f;
			texSliderEnableBack.gameObject.SetActive(true);
			texSliderDisableBack.gameObject.SetActive(true);
			texSliderBackground.GetComponent<Image>().enabled = false;
			Vector2 sizeDelta = texSliderEnableBack.sizeDelta;
			sizeDelta.x = partWidth * (float)texturesCeiling;
			texSliderEnableBack.sizeDelta = sizeDelta;
			sizeDelta = texSliderDisableBack.sizeDelta;
			sizeDelta.x = partWidth * (float)(3 - texturesCeiling);
			texSliderDisableBack.sizeDelta = sizeDelta;
			rect = texSliderSlideArea.rect;
			partWidth = rect.width / 3f;
			sizeDelta = texSliderSlideArea.sizeDelta;
			sizeDelta.x = partWidth * (float)texturesCeiling;
			texSliderSlideArea.sizeDelta = sizeDelta;
		}
	}

	/// <summary>
	/// States not listed map to 0, the same as VeryLow.
	/// </summary>
	private float QualityToFloat(Utils.Quality.QualityState state)
	{
		switch (state)
		{
		case Utils.Quality.QualityState.VeryLow:
			return 0f;
		case Utils.Quality.QualityState.Low:
			return 1f;
		case Utils.Quality.QualityState.Med:
			return 2f;
		case Utils.Quality.QualityState.High:
			return 3f;
		default:
			return 0f;
		}
	}

	/// <summary>
	/// The comparisons are exact, so anything other than 0, 1 or 2, such as 1.5, maps to High.
	/// </summary>
	private Utils.Quality.QualityState FloatToQuality(float value)
	{
		if (value == 0f)
		{
			return Utils.Quality.QualityState.VeryLow;
		}
		if (value == 1f)
		{
			return Utils.Quality.QualityState.Low;
		}
		if (value == 2f)
		{
			return Utils.Quality.QualityState.Med;
		}
		return Utils.Quality.QualityState.High;
	}

	private void Start()
	{
		Init();
	}

	public void OnClose()
	{
		// The Set calls made by the sliders only change controller state; the changes take effect
		// here.
		SingletonMonoBehaviour<Utils.Quality.QualityController>.Instance.ApplyCurrentProfile();
		CloseWindow();
	}

	public void RenderingSliderChanged()
	{
		float value = renderingSlider.value;
		if (value == 0f)
		{
			qc.SetRenderQuality(0.5f);
		}
		else if (value == 1f)
		{
			qc.SetRenderQuality(0.75f);
		}
		else
		{
			qc.SetRenderQuality(1f);
		}
	}

	public void EffectsSliderChanged()
	{
		float value = effectsSlider.value;
		qc.SetEffectsQuality(FloatToQuality(value));
	}

	public void GeometrySliderChanged()
	{
		float value = geometrySlider.value;
		qc.SetGeometryQuality(FloatToQuality(value));
	}

	public void TexturesSliderChanged()
	{
		float value = texturesSlider.value;
		qc.SetTexturesQuality(FloatToQuality(value));
	}
}
