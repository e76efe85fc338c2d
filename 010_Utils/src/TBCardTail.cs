/*
 * Switches an optional Animation between a blinking wave clip and an off clip, starting in the off
 * state.
 */
using UnityEngine;

public class TBCardTail : MonoBehaviour
{
	public Animation EyeBlinker;
	// Use this for initialization
	void Start ()
	{
		SetBlinkOff();
	}
	
	public void SetBlinkOn()
	{
		if(EyeBlinker!=null)
		{
			EyeBlinker.Play("SkullBlinkWave");
		}
	}

	public void SetBlinkOff()
	{
		if(EyeBlinker!=null)
		{
			EyeBlinker.Play("SkullBlinkOff");
		}
	}
}
