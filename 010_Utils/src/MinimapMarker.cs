/*
 * Marker component whose Start and Update do nothing.
 */
using UnityEngine;

public class MinimapMarker : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
