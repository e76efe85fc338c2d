/*
 * Spawns a copy of a prefab where a click or touch hits a collider with the given tag. The copy is
 * placed at height zero with the prefab's own rotation and parented under a container object.
 */
using UnityEngine;

public class PPFXSpawnOnClick : MonoBehaviour //SHARE
{
	public GameObject inst;
	public string tagName;
	GameObject container;

	void Start()
	{
		container = new GameObject();
   		container.name = "_Container";
	}

	void Update () 
	{
		if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) 
		{
			Ray ray;
			// On Android the first touch's position is used, and elsewhere the mouse position is
			// used.
			if(Application.platform == RuntimePlatform.Android)
			{
				ray = Camera.main.ScreenPointToRay (Input.GetTouch(0).position);
			}
			else
			{
				ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			}
			RaycastHit hit;
			// A nonzero hotControl means an IMGUI control holds the input, so the click is
			// skipped.
			if (Physics.Raycast (ray,out hit) && GUIUtility.hotControl == 0 && hit.collider.tag == tagName) 
			{
				if(inst != null)
				{
					Vector3 pos = new Vector3(hit.point.x, 0, hit.point.z);
					GameObject obj = Instantiate(inst,pos,inst.transform.rotation) as GameObject;
					// Unity's null check is also true for a destroyed container, so a new
					// container is made when needed.
					if(container != null) 
   					{
					    obj.transform.parent = container.transform;
   					}
   					else
   					{
					    container = new GameObject();
					    container.name = "_Container";

					    obj.transform.parent = container.transform;
   					}
   				}
			}
		}
	}
}
