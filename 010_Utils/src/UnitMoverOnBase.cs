/*
 * Component that holds only an animation name, editable in the Inspector.
 */
using UnityEngine;

public class UnitMoverOnBase : MonoBehaviour {

	public string animationName;
}
