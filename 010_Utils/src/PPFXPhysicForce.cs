/*
 * Collects the colliders within radius at Start. After delay, it pushes each one that has a
 * Rigidbody away from this position.
 */
using UnityEngine;
using System.Collections;

public class PPFXPhysicForce : MonoBehaviour //SHARE
{
	Collider[] colliders;
	public float radius = 10.0f;
	public float force  = 10.0f;
	public float delay = 0.2f;

	void Start()
	{
		colliders = Physics.OverlapSphere (transform.position, radius);
		StartCoroutine(Explode());
	}

	IEnumerator Explode()
	{
		yield return new WaitForSeconds(delay);
		for(int i = 0; i < colliders.Length; i++)
		{
			Rigidbody _rb = colliders[i].GetComponent<Rigidbody>();
			if(_rb != null)
			{
				// The Vector3 argument selects the extension in PPFXRigidbodyExtensions. Integer
				// Random.Range excludes its maximum, so each axis of the offset is -3 to 2.
				colliders[i].GetComponent<Rigidbody>().AddExplosionForce(force, transform.position, radius, new Vector3(Random.Range(-3, 3), Random.Range(-3, 3), Random.Range(-3, 3)),ForceMode.Impulse);
			}
		}
		yield return null;
	}
}
