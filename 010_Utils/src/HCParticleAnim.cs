/*
 * Drives an atlas frame animation from the controlled particle's normalized lifetime rather than
 * from elapsed time, and pauses while an attached Animation component is not playing the named
 * clip.
 */
using UnityEngine;

public class HCParticleAnim : AtlasAnimationBase 
{
	public HCParticle controlledParticle;
	
	public Animation animationToTrack;	
	public string clipName;

	protected override void Start () 
	{
		base.Start();
		if(clipName.Equals(string.Empty) && animationToTrack != null)
		{
			clipName = animationToTrack.clip.name;	
		}
	}

	protected virtual void LateUpdate()
	{
		if(GetComponent<Animation>() != null)
		{
			if(GetComponent<Animation>().IsPlaying(clipName))
			{
				ProcessPlay();
			}
			else
			{
				ProcessPause();
			}
		}
		else
		{
			ProcessPlay();	
		}
	}

	protected void ProcessPlay()
	{
		// A normalized value of exactly 1.0 would index one past the end, so it is clamped to the
		// last frame; with 8 frames, 0.5 selects frame 4.
		int currIndex = (int)(controlledParticle.lifeTimeNormalValue * timeLineArray.Length);
		if(currIndex == timeLineArray.Length)
		{
			currIndex--;	
		}
		IterateByFrames(currIndex);
	}

	protected void ProcessPause()
	{
	}

}
