/*
 * Jitters this object each frame along its local right axis, up axis or both, following a sine
 * wave. The amplitude and frequency are picked once in Start from the given ranges.
 */
using UnityEngine;

public class PPFXRandomPosition : MonoBehaviour //DEMO
{
	public Vector2 amplitude;
	public Vector2 turbulence;
	public bool xAxis;
	public bool yAxis;
	Transform target;
	float amp;
	float turb;

	void Start()
	{
		target = transform;
		amp = Random.Range(amplitude.x,amplitude.y);
		turb = Random.Range(turbulence.x,turbulence.y);
	}

	void Update()
	{
		// Translate adds the sine value every frame, so amp scales a per-frame step rather than a
		// fixed offset.
		if(xAxis)
			transform.Translate(Vector3.right * Mathf.Sin(turb*Time.time) * amp);		
		if(yAxis)
			transform.Translate(Vector3.up * Mathf.Sin(turb*Time.time) * amp);

		transform.LookAt(target.transform.position);
	}
}
