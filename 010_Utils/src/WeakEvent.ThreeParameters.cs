/// <summary>
/// Weak event for three-argument delegates: each Invoke cleans out entries whose IsAlive is false
/// before calling the remaining ones in list order. Adding or removing with + or - copies the list
/// into a new event and returns it.
/// </summary>
public class WeakEvent<TParamType1, TParamType2, TParamType3> : WeakEventCore<WeakDelegate<TParamType1, TParamType2, TParamType3>>
{
    public WeakEvent() : base()
    {
    }

    public WeakEvent(WeakEvent<TParamType1, TParamType2, TParamType3> dataSource) : base(dataSource)
    {
    }

    public void Invoke(TParamType1 param1, TParamType2 param2, TParamType3 param3)
    {
        CleanUp();

        foreach (var weakDelegate in invocationList)
        {
            weakDelegate.Invoke(param1, param2, param3);
        }
    }

    public static WeakEvent<TParamType1, TParamType2, TParamType3> operator+(WeakEvent<TParamType1, TParamType2, TParamType3> evt, WeakDelegate<TParamType1, TParamType2, TParamType3> del)
    {
        // The copy constructor dereferences evt, so the event must exist before += is applied.
        WeakEvent<TParamType1, TParamType2, TParamType3> weakEvent = new WeakEvent<TParamType1, TParamType2, TParamType3>(evt);
        weakEvent.Add(del);
        return weakEvent;
    }

    public static WeakEvent<TParamType1, TParamType2, TParamType3> operator-(WeakEvent<TParamType1, TParamType2, TParamType3> evt, WeakDelegate<TParamType1, TParamType2, TParamType3> del)
    {
        WeakEvent<TParamType1, TParamType2, TParamType3> weakEvent = new WeakEvent<TParamType1, TParamType2, TParamType3>(evt);
        weakEvent.Remove(del);
        return weakEvent;
    }
}
