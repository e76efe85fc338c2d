using System.Collections.Generic;

/// <summary>
/// Описывает состояние уровня в памяти
/// </summary>
public class storeLevel
{
    /// <summary>
    /// Set after the first clear and used for statistics only.
    /// </summary>
    public bool completedOnce;                 //был ли пройден уровень хотя бы один раз. Для статистики.
    public LocationType state = LocationType.Locked;
    /// <summary>
    /// One flag per extra match, true when that match is done.
    /// </summary>
    public List<bool> matches = new List<bool>();    //пройдены дополнительные матчи

}
