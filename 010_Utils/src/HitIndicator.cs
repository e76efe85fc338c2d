/*
 * Plays a one-shot hit marker after a delay and reports when it has finished. When enabled it
 * finds an Animation and an AtlasAnimationController in its children and restarts the delay.
 * Update waits for the delay, starts whichever players exist and shows the object, then polls
 * until neither is playing. It then disables and hides itself, passes the object to
 * GameWorld.PlaceObject with a null second argument and raises the done observer, which
 * HitMarkersAllocator uses to return it to its pool.
 */
using UnityEngine;

public class HitIndicator : MonoBehaviour
{
	public Observer HitIndicatorDoneObserver
	{
		get
		{
			return hitIndicatorDoneObserver;
		}
	}
	
	void OnEnable()
	{
		Init();
		delayProcessor.Reset();
		wasPlaybackStarted = false;
	}
	
	void Update()
	{
		bool needProcessAnimation;
		// Despite its name, the flag is true when neither animation component was found, and then
		// Update does nothing at all.
		needProcessAnimation = animation != null == false && atlasAnimation != null == false;
		if (needProcessAnimation)
		{
			return;
		}
		
		if (wasPlaybackStarted)
		{
			ProcessAnimation();
		}
		else if (delayProcessor.Check(true))
		{
			StartAnimation();
		}
	}
	
	public void SetDelay(float delay)
	{
		delayProcessor.Delay = delay;
		delayProcessor.Reset();
	}
	
	/// <summary>
	/// Searches children only while both references are null, so once either component has been
	/// found, later enables do not search again.
	/// </summary>
	private void Init()
	{
		if (animation != null || atlasAnimation != null)
		{
			return;
		}
		
		animation = this.GetComponentInChildren<Animation>();
		atlasAnimation = this.GetComponentInChildren<AtlasAnimationController>();
	}
	
	private void StartAnimation()
	{
		wasPlaybackStarted = true;
		
		if (animation != null)
		{
			animation.Play();
		}
		
		if (atlasAnimation != null)
		{
			atlasAnimation.Play();
		}
		
		GameObjectUtils.SetVisibleRecursively(this.gameObject, true);
	}
	
	/// <summary>
	/// Disabling the component stops further Update calls, so the done event below is raised once
	/// per playback.
	/// </summary>
	private void ProcessAnimation()
	{
		if (IsAnimationActive() == false)
		{
			this.enabled = false;
			GameObjectUtils.SetVisibleRecursively(this.gameObject, false);
			GameWorld.GetInstance().PlaceObject(this.gameObject, null);
			hitIndicatorDoneObserver.RaiseEvent();
		}
	}
	
	private bool IsAnimationActive()
	{
		bool retVal = false;
		if (animation != null)
		{
			retVal = retVal || animation.isPlaying;
		}
		
		if (atlasAnimation != null)
		{
			retVal = retVal || atlasAnimation.IsPlaying();
		}
		
		return retVal;
	}
	
	private Observer hitIndicatorDoneObserver = new Observer();
	
	private Animation animation;
	private AtlasAnimationController atlasAnimation;
	
	private bool wasPlaybackStarted;
	private DelayProcessor delayProcessor = new DelayProcessor(0);
}
