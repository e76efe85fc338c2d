/// <summary>
/// One-argument weak event: Invoke removes dead delegates and then calls the rest with param, while
/// + and - each build a new event from a copy of the list.
/// </summary>
public class WeakEvent<TParamType> : WeakEventCore<WeakDelegate<TParamType>>
{
    public WeakEvent() : base()
    {
    }

    public WeakEvent(WeakEvent<TParamType> dataSource) : base(dataSource)
    {
    }

    public void Invoke(TParamType param)
    {
        CleanUp();

        foreach (var weakDelegate in invocationList)
        {
            weakDelegate.Invoke(param);
        }
    }

    public static WeakEvent<TParamType> operator+(WeakEvent<TParamType> evt, WeakDelegate<TParamType> del)
    {
        // A null evt throws NullReferenceException in the copy constructor.
        WeakEvent<TParamType> weakEvent = new WeakEvent<TParamType>(evt);
        weakEvent.Add(del);
        return weakEvent;
    }

    public static WeakEvent<TParamType> operator-(WeakEvent<TParamType> evt, WeakDelegate<TParamType> del)
    {
        WeakEvent<TParamType> weakEvent = new WeakEvent<TParamType>(evt);
        weakEvent.Remove(del);
        return weakEvent;
    }
}
