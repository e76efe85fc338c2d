/*
 * Holds a drop's target object and its pointer event data.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

using UnityEngine.EventSystems;



public class DropInformation
{
	public GameObject dropTarget;

	public PointerEventData pointerEventData;

}
