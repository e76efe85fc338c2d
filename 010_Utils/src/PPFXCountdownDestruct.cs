/*
 * Destroys its GameObject time seconds after Start runs.
 */
using UnityEngine;
using System.Collections;

public class PPFXCountdownDestruct : MonoBehaviour //SHARE
{
	public float time;

	void Start()
	{
		StartCoroutine(StartCountdown());
	}

	IEnumerator StartCountdown()
	{
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}
}
