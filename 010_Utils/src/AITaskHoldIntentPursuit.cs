/// <summary>
/// Hold-stance intent pursuit whose start point is always Vector3.zero; all its behaviour comes
/// from the pursuit base.
/// </summary>
public class AITaskHoldIntentPursuit : AITaskIntentPursuitBase
{
    public AITaskHoldIntentPursuit(Unit dgo, int weaponIndex)
        : base(dgo, UnityEngine.Vector3.zero, weaponIndex)
    {
    }
}
