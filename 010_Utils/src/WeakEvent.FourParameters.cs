/// <summary>
/// Event that calls four-argument WeakDelegates: Invoke first drops dead entries through CleanUp,
/// then calls each remaining one in the order it was added. The + and - operators leave their left
/// operand untouched and return a new event holding a copy of its list with the delegate added or
/// removed, so evt += d rebinds the variable to a new object.
/// </summary>
public class WeakEvent<TParamType1, TParamType2, TParamType3, TParamType4> : WeakEventCore<WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4>>
{
    public WeakEvent() : base()
    {
    }

    public WeakEvent(WeakEvent<TParamType1, TParamType2, TParamType3, TParamType4> dataSource) : base(dataSource)
    {
    }

    public void Invoke(TParamType1 param1, TParamType2 param2, TParamType3 param3, TParamType4 param4)
    {
        CleanUp();

        foreach (var weakDelegate in invocationList)
        {
            weakDelegate.Invoke(param1, param2, param3, param4);
        }
    }

    public static WeakEvent<TParamType1, TParamType2, TParamType3, TParamType4> operator+(WeakEvent<TParamType1, TParamType2, TParamType3, TParamType4> evt, WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4> del)
    {
        // evt must not be null, because the copy constructor reads its list; an event field has to
        // be created before the first +=.
        WeakEvent<TParamType1, TParamType2, TParamType3, TParamType4> weakEvent = new WeakEvent<TParamType1, TParamType2, TParamType3, TParamType4>(evt);
        weakEvent.Add(del);
        return weakEvent;
    }

    public static WeakEvent<TParamType1, TParamType2, TParamType3, TParamType4> operator-(WeakEvent<TParamType1, TParamType2, TParamType3, TParamType4> evt, WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4> del)
    {
        WeakEvent<TParamType1, TParamType2, TParamType3, TParamType4> weakEvent = new WeakEvent<TParamType1, TParamType2, TParamType3, TParamType4>(evt);
        weakEvent.Remove(del);
        return weakEvent;
    }
}
