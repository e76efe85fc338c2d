/*
 * Base filter whose CheckGranted grants every event; subclasses override it to add conditions.
 */
using UnityEngine;

public class UIEventFilter : MonoBehaviour 
{
	public virtual bool CheckGranted()
	{
		return true;
	}
}
