/*
 * Scrubs the object's animation clip to match a building's progress, mapping progress 0..1 onto
 * the clip's normalizedTime.
 */
using System;
using UnityEngine;
public class OnProgressIndicator : MonoBehaviour
{
    private Animation animation = null;
    private int framesNumber = 0;
	/// <summary>
	/// InitAnimation first moves the clip to its end; only a BuildingObject target is subscribed
	/// and reset to 0, so any other target leaves the clip at its end.
	/// </summary>
	public void InitWithBuilding(ObvoNexGameObject targetObject){
        InitAnimation();
        BuildingObject building = targetObject as BuildingObject;
        if (building != null){
            building.ProgressChangedObserver.Subscribe(OnProgressChange);
            OnProgressChange(0.0f);
        }
    }
    private void OnProgressChange(float progressValue){
        UpdateAnimation(progressValue);
    }
    private void InitAnimation(){
        animation = this.gameObject.GetComponent<Animation>();
        AtlasByUnityAnimation atlasByAnimation = GetComponent<AtlasByUnityAnimation>();
        framesNumber = atlasByAnimation.framesInAnimation;
        UpdateAnimation(1.0f);
    }
    /// <summary>
    /// Needs an Animation component with a default clip; normalizedTime 0.5 puts the clip at its
    /// midpoint.
    /// </summary>
    private void UpdateAnimation(float progressValue){
        String clipName = animation.clip.name;
        AnimationState state = animation[clipName];
        state.normalizedTime = progressValue;
    }
    
}
