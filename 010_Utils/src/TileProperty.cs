using UnityEngine;

public class TileProperty : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Only stored here; nothing in this class reads it.
	/// </summary>
	public bool snapMode;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
