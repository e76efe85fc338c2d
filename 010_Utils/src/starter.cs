/*
 * Requests a load of the scene named "Game" from Update, so the load is asked for on the first
 * frame this object updates.
 */
using UnityEngine;

public class starter : MonoBehaviour 
{

	void Start () 
	{
	}

	void Update()
	{
		Application.LoadLevel("Game");
	}

}
