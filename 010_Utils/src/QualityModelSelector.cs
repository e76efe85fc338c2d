/*
 * At Start, keeps only the child meshes whose level-of-detail tag matches the geometry quality
 * reported by QualityController and destroys the other tagged ones.
 */
using UnityEngine;

using Utils.Quality;

public class QualityModelSelector : MonoBehaviour {

	public QualityModelSelector()
	{
	}

	private void Start()
	{
		var meshes = this.GetComponentsInChildren<MeshFilter>();
		if (meshes == null || meshes.Length == 0)
			return;

		QualityState qualityState = QualityController.Instance.GetGeometryQuality();
		string lodLevel = string.Empty;
		
		switch (qualityState)
		{
			// VeryLow and Low both fall through to the coarsest tag, so the three tags cover all
			// four listed states.
			case QualityState.VeryLow :
			case QualityState.Low :
				lodLevel = "LOD2";
				break;
			
			case QualityState.Med :
				lodLevel = "LOD1";
				break;
				
			case QualityState.High :
				lodLevel = "LOD0";
				break;
		}

		for( int i = 0; i < meshes.Length; i++ )
		{
			// Meshes without "LOD" in their name are always kept, whatever the quality.
			if(meshes[i].name.IndexOf("LOD") < 0)	
				continue;

			// For example, at Med the tag is "LOD1", so "Rock_LOD0" and "Rock_LOD2" are destroyed
			// and "Rock_LOD1" stays.
			if(meshes[i].name.IndexOf(lodLevel) < 0 )
				Destroy(meshes[i].gameObject);
		}
	}
}
