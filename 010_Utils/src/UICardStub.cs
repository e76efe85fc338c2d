using UnityEngine;

/// <summary>
/// Empty component, kept only as a marker on card objects.
/// </summary>
public class UICardStub : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
 
	}
	
	// Update is called once per frame
	void Update () 
	{
        
	}
}
