/*
 * Assigns the material named by materialId, obtained from MaterialController, to this object's
 * MeshRenderers. When there are no MeshRenderers or the id is empty, it assigns a material to the
 * UI Image instead. It runs in Awake when ConfigureOnStart is set, or later through Init.
 */
using UnityEngine;
using UnityEngine.UI;


public class MaterialChanger : MonoBehaviour
{
	[SerializeField]
	private string materialId = null;
	public bool ConfigureOnStart = false;
	
	void Awake()
	{
		if (ConfigureOnStart)
			ConfigureMaterial();
	}
	
	public void Init()
	{
		ConfigureMaterial();
	}
	
	void ConfigureMaterial()
	{
		MeshRenderer[] renders = GetComponentsInChildren<MeshRenderer>();
		if (renders.Length > 0 && materialId.Length > 0)
		{
			Material meshMaterial = MaterialController.Instance.GetMaterial(materialId, true, true);
			if (meshMaterial != null)
			{
				foreach (MeshRenderer render in renders)
				{
					// Every renderer receives the same cached shared instance, so all users of
					// this id show one material.
					render.sharedMaterial = meshMaterial;
				
					DynamicShadingConfgurator.ConfigureMaterial(meshMaterial);
				}
			}
		}
		else // if material on prefab at runtime not construct memory
		{
			Image image = GetComponent<Image>();
			if (image)
			{
				Material material = MaterialController.Instance.GetMaterial(materialId, false, false);
				image.material = material;
			}
		}
	}
}
