/*
 * Extension overloads for a simple explosion push. The shorter overloads fill in a zero origin
 * offset and ForceMode.Force, and the full overload pushes a body only if it lies within the
 * radius.
 */
using UnityEngine;

public static class PPFXRigidbodyExtensions //SHARE
{
	public static void AddExplosionForce(this Rigidbody body, float explosionForce, Vector3 explosionRadiusCenter, float explosionRadius)
	{
		body.AddExplosionForce(explosionForce, explosionRadiusCenter, explosionRadius, new Vector3(0f, 0f, 0f));
	}

	public static void AddExplosionForce(this Rigidbody body, float explosionForce, Vector3 explosionRadiusCenter, float explosionRadius, Vector3 explosionOriginPoint)
	{
		body.AddExplosionForce(explosionForce, explosionRadiusCenter, explosionRadius, explosionOriginPoint, ForceMode.Force);
	}

	public static void AddExplosionForce(this Rigidbody body, float explosionForce, Vector3 explosionRadiusCenter, float explosionRadius, Vector3 explosionOriginPoint, ForceMode mode)
	{
		if(Vector3.Distance(body.transform.position, explosionRadiusCenter) <= explosionRadius)
		{
			// The direction is not normalised, so the push grows with distance: a force of 10 on a
			// body 4 units out with no offset gives a vector of length 8. The offset shifts the
			// direction but not the radius test.
			var dir = (body.transform.position - (explosionRadiusCenter + explosionOriginPoint));
			body.AddForce(dir*(explosionForce/5), mode);
		}
	}
}
