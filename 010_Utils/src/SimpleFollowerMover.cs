/*
 * Extends straight-line movement so that each physics step re-aims the destination at another
 * object's simulation position until following stops.
 */
using UnityEngine;


/// <summary>
/// It is a mover that allows an actor to follow another actor
/// </summary>
public class SimpleFollowerMover : LinerMotionMover
{
    private ObvoNexGameObject object_to_follow;

    public SimpleFollowerMover()
    {
        object_to_follow = null;
        // Dead targets are followed by default.
        FollowDeadObjects = true;
    }


    public bool FollowDeadObjects { get; set; }


    public void SetObjectToFollow(ObvoNexGameObject _object_to_follow)
    {
        object_to_follow = _object_to_follow;
    }
    /// <summary>
    /// While following, both the facing and the destination track the target; otherwise the object
    /// keeps facing its last destination. The base update runs after either branch.
    /// </summary>
    protected override void UpdatePhysics()
    {
        bool is_following_should_be_continued = CheckContinueFollowing();

        if (is_following_should_be_continued)
        {
            Transform target = GetTargetTransform();

            target.LookAt(object_to_follow.GetSimulationPosition());
            SetDestination(object_to_follow.GetSimulationPosition());
        }
        else
        {
            Transform target = GetTargetTransform();
            target.LookAt(GetDestination());
        }

        base.UpdatePhysics();
    }
    protected bool CheckContinueFollowing()
    {
        bool result = object_to_follow != null;

        if (result && !FollowDeadObjects)
        {
            result = result && object_to_follow.IsAlive();
        }

        return result;
    }

    /// <summary>
    /// Reports arrival as soon as following stops, whether the target was cleared or has died with
    /// FollowDeadObjects off. Otherwise the transform's local position is compared to the
    /// destination.
    /// </summary>
    public override bool IsDestinationReached()
    {
        bool result = !CheckContinueFollowing();

        if (!result)
        {
            Transform target = GetTargetTransform();

            Vector3 pos_target = target.localPosition;

            float distance = Vector3.Distance(pos_target, GetDestination());

            result = (distance <= MINIMAL_DISTANCE_TO_DESTINATION);
        }

        return result;
    }
}
