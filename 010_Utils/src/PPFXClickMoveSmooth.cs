/*
 * When a collider with the given tag is clicked, glides this object toward the clicked point with
 * SmoothDamp, with the point flattened to height zero. The move stops once the object is within
 * radius of that point.
 */
using UnityEngine;
using System.Collections;

public class PPFXClickMoveSmooth : MonoBehaviour //DEMO
{	
	public float speed = 5.0f;
	public string tagName = "plane";
	float dist;
	bool anim;
	float radius = 2.0f;

	void Update ()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast (ray,out hit) && hit.collider.tag == tagName) 
			{
				dist = Vector3.Distance(transform.position, hit.point);
				// The anim flag keeps only one move running at a time, so later clicks during a
				// move only refresh dist.
				if(anim == false) 
				{
					anim = true;
					StartCoroutine(Move(hit.point));
				}
			}
		}
	}

	IEnumerator Move(Vector3 _newPos)
	{
		_newPos = new Vector3(_newPos.x, 0, _newPos.z);
		// A click within 2 units sets dist at or below radius, so the loop never runs and anim
		// clears at once.
		while(dist > radius) 
		{
			float step = speed * Time.deltaTime;
			Vector3 velocity = Vector3.zero;
			transform.position = Vector3.SmoothDamp(transform.position, _newPos, ref velocity, step);
			dist = Vector3.Distance(transform.position, _newPos);
			yield return null;
		}
		anim = false;
	}
}
