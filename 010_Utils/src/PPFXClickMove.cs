/*
 * Moves this object at a fixed speed toward the last point clicked on a collider carrying the
 * given tag.
 */
using UnityEngine;

public class PPFXClickMove : MonoBehaviour //DEMO
{	
	public float speed = 5.0f;
	public string tagName = "plane";
	Vector3 pos = new Vector3(0.0f,0.0f,0.0f);

	void Start()
	{
		// Starting at its own position keeps the object still until the first click.
		pos = transform.position;
	}

	void Update ()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray,out hit) && hit.collider.tag == tagName) 
			{
				pos = hit.point;
			}
		}
		float step = speed * Time.deltaTime;
		// MoveTowards never overshoots, so the object stops exactly on the point.
		transform.position = Vector3.MoveTowards(transform.position, pos, step);
	}
}
