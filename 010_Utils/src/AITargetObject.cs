/*
 * Unity component with empty Start and Update methods; it holds no state or behavior.
 */
using UnityEngine;

public class AITargetObject : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
