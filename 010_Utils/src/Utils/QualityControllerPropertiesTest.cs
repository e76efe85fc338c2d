/*
 * An inspector component for trying out QualityController settings while the game runs. Ticking
 * isApply pushes the four input values to the controller's singleton. Ticking isGet copies five
 * values back into the output struct. Each flag is cleared after it is handled, so it acts as a
 * one-shot button that fires in a single frame.
 */
using UnityEngine;

using Utils.Quality;

namespace Utils
{
	namespace Quality
	{
		public class QualityControllerPropertiesTest : MonoBehaviour
		{
			[System.Serializable]
			private struct InputValues
			{
				public QualityState texturesQuality;
				/// <summary>
				/// Range only limits the inspector slider to 0 to 1; values set from code are not
				/// clamped here.
				/// </summary>
				[Range(0 ,1)]
				public float renderQuality;
				public QualityState effectsQuality;
				public QualityState geometryQuality;

				public bool isApply;
			}

			/// <summary>
			/// Output also holds the maximum texture quality, which has a getter but no matching
			/// input or setter.
			/// </summary>
			[System.Serializable]
			private struct OutputValues
			{
				public QualityState texturesQuality;
				public QualityState maxTexturesQuality;
				public float renderQuality;
				public QualityState effectsQuality;
				public QualityState geometryQuality;

				public bool isGet;
			}

			#region Inspector

			[SerializeField]
			private InputValues input;
			[SerializeField]
			private OutputValues output;

			#endregion

			#region Methods

			#region Unity

			/// <summary>
			/// Both flags are checked every frame; when both are set in the same frame, the apply
			/// runs first, so the readback shows the new values.
			/// </summary>
			private void Update()
			{
				if (input.isApply)
				{
					QualityController.Instance.SetTexturesQuality(input.texturesQuality);
					QualityController.Instance.SetRenderQuality(input.renderQuality);
					QualityController.Instance.SetEffectsQuality(input.effectsQuality);
					QualityController.Instance.SetGeometryQuality(input.geometryQuality);

					// Clearing the flag stops the four setters from being called again on every
					// later frame.
					input.isApply = false;
				}

				if (output.isGet)
				{
					output.texturesQuality = QualityController.Instance.GetTexturesQuality();
					output.maxTexturesQuality = QualityController.Instance.GetMaxTexturesQuality();
					output.renderQuality = QualityController.Instance.GetRenderQuality();
					output.effectsQuality = QualityController.Instance.GetEffectsQuality();
					output.geometryQuality = QualityController.Instance.GetGeometryQuality();

					output.isGet = false;
				}
			}

			#endregion

			#endregion

		}
	}
}
