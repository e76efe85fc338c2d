/// <summary>
/// Declares the Field enum, which numbers five per-object statistics explicitly from 0 to 4: attack
/// involvement, distance and movement times.
/// </summary>
public class ObjectStatistics
{
    //------------------------------------Types--------------------------------------//

    public enum Field
    {
        InAttack                    = 0,
        UnderAttack                 = 1,
        DistanceTravelled           = 2,
        TimeSpentMoving             = 3,
        TimeSpentStopped            = 4,
    }




}
