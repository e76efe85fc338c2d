/*
 * Empty MonoBehaviour with a public constructor and empty Start and Update.
 */
using UnityEngine;

public class LeddersScreen : MonoBehaviour 
{
	public LeddersScreen() {}

    void Start()
    {
		
	}

    void Update()
    {
		
	}
}
