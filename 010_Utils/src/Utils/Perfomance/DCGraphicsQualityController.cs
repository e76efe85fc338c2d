/*
 * Toggles graphics settings and whole groups of scene objects from string arguments, on one object
 * that survives scene loads. Each setter parses its argument with TryParse, so text that does not
 * parse becomes false or 0. The object setters look their targets up on first use, cache them in
 * the fields and reuse the cache on later calls. OnLevelWasLoaded empties every cache, so the next
 * call searches the newly loaded scene.
 */
using UnityEngine;

namespace Utils.Perfomance
{
	public class DCGraphicsQualityController : MonoBehaviour
	{
	    /// <summary>
	    /// These caches are what let a later call re-enable objects this class deactivated, because
	    /// FindObjectsOfType, FindObjectOfType and GameObject.Find do not return inactive objects.
	    /// </summary>
	    private Canvas[] canvas;
	    private Terrain[] terrain;
	    private HCDecoration[] decorations;
	    private FogOfWarControler fow;
		private GameObject illumination;
	    private Transform minimap;

	    public DCGraphicsQualityController ()
		{
		}

		void Awake ()
		{
			// Keeps this component and its cached references alive across scene loads;
			// OnLevelWasLoaded then clears the caches.
			DontDestroyOnLoad (gameObject);
		}

		private void SetAnisotropicFiltering (string enabled)
		{
		    bool result;
			// Only a case-insensitive "true", with surrounding whitespace allowed, forces
			// anisotropic filtering on; anything else, including null, disables it.
			bool.TryParse (enabled, out result);
			if (result) {				
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
			} else {
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
			}
		}

		private void SetAntiAliasing (string degree)
		{
			int count;
			// Unparsable text leaves count at 0, which turns multisample anti-aliasing off; "4"
			// gives 4 samples.
			int.TryParse (degree, out count);
			QualitySettings.antiAliasing = count;
		}

		private void SetBlendWeights (string weights)
		{
			// Matching is exact and case-sensitive, and a string that matches none of the three
			// leaves blendWeights unchanged.
			if (weights == "OneBone") {
				QualitySettings.blendWeights = BlendWeights.OneBone;
			}
			if (weights == "TwoBones") {
				QualitySettings.blendWeights = BlendWeights.TwoBones;
			}
			if (weights == "FourBones") {
				QualitySettings.blendWeights = BlendWeights.FourBones;
			}
		}

		private void SetLODBias (string bias)
		{
			float count;
			// float.TryParse uses the current culture, so "1.5" and "1,5" can parse differently by
			// locale; on failure lodBias becomes 0.
			float.TryParse (bias, out count);
			QualitySettings.lodBias = count;
		}

		private void SetMasterTextureLimit (string limit)
		{
			int count;
			int.TryParse (limit, out count);
			// Unparsable text gives 0, the full-resolution texture limit.
			QualitySettings.masterTextureLimit = count;
		}

		private void SetMaxQueuedFrames (string count)
		{
			int count2;
			int.TryParse (count, out count2);
			QualitySettings.maxQueuedFrames = count2;
		}

		private void SetVSync (string count)
		{
			int count2;
			// "1" syncs to every vertical blank, while "0" or unparsable text turns VSync off.
			int.TryParse (count, out count2);
			QualitySettings.vSyncCount = count2;
		}

	    public void SetCanvasEnabled (string state)
		{
            bool result;
            // Every object setter below parses the same way, so unparsable text deactivates the
            // targets.
            bool.TryParse(state, out result);
            if (canvas == null) {
				canvas = FindObjectsOfType<Canvas> ();
			}
			if (canvas != null) {
				foreach (var item in canvas) {
				    // Canvases carrying a DeveloperControler are skipped, so they keep their state
				    // whatever is passed.
				    if (item.GetComponent<DeveloperControler>() == null)
				    {
				        item.gameObject.SetActive(result);
				    }
				}
			}
			if (canvas == null) {
				DebugExtension.Log ("Error !!! Target Is Null");
			}
		}

		public void SetTerrainEnabled (string state)
		{
            bool result;
            bool.TryParse (state, out result);
			if (terrain == null) {
				terrain = FindObjectsOfType<Terrain> ();
			}
			if (terrain != null) {
				foreach (var item in terrain) {				    
                    item.gameObject.SetActive (result);				    
				}
			}
			if (terrain == null) {
				DebugExtension.Log ("Error !!! Target Is Null");
			}
		}

        public void SetDecorationsEnabled (string state)
		{
            bool result;
            bool.TryParse (state, out result);
			if (decorations == null) {
				decorations = FindObjectsOfType<HCDecoration> ();
			}
			if (decorations != null) {
				foreach (var item in decorations) {				    
					item.gameObject.SetActive (result);				    
				}
			}
			if (decorations == null) {
				DebugExtension.Log ("Error !!! Target Is Null");
			}
		}

		public void SetFogOfWarEnabled(string state)
		{
		    bool result;
            bool.TryParse (state, out result);
		    if(fow == null){
                fow = FindObjectOfType<FogOfWarControler>();
		    }
		    if(fow != null){
		        fow.gameObject.SetActive (result);
		    }
            if (fow == null)
            {
                DebugExtension.Log("Error !!! Target Is Null");
            }
		}

		public void SetIlluminationEnabled (string state)
		{
		    bool result;
            bool.TryParse (state, out result);
		    if(illumination == null){
			    illumination = GameObject.Find ("Illumination");
		    }
		    if(illumination != null){
			    illumination.SetActive (result);
		    }
		    if(illumination == null){
			    DebugExtension.Log ("Error !!! Target Is Null");
		    }
		}

		public void SetMinimapEnabled (string state)
		{
		    bool result;
            bool.TryParse (state, out result);
		    // The minimap is the parent of the object holding MinimapCameraController; if that
		    // object has no parent the cache stays null and the error is logged.
		    if(minimap == null){
			    var minimapCamera = FindObjectOfType<MinimapCameraController> ();
			    if (minimapCamera != null) {
				    minimap = minimapCamera.transform.parent;
			    }
		    }
		    if (minimap != null) {
			    minimap.gameObject.SetActive (result);
		    }
		    if (minimap == null) {
			    DebugExtension.Log ("Error !!! Target Is Null");
		    }
		}

		void OnLevelWasLoaded(int level){
		    // After a scene load the cached objects belong to the old scene, so every cache is
		    // cleared and the next setter call searches the new scene.
		    canvas = null;
		    terrain = null;
		    decorations = null;
		    fow = null;
		    illumination = null;
		    minimap = null;
		}
	}
}
