/// <summary>
/// Two-argument weak event: Invoke prunes dead delegates and calls the rest in order; + and -
/// return a fresh event with a copied list, leaving the operand as it was.
/// </summary>
public class WeakEvent<TParamType1, TParamType2> : WeakEventCore<WeakDelegate<TParamType1, TParamType2>>
{
    public WeakEvent() : base()
    {
    }

    public WeakEvent(WeakEvent<TParamType1, TParamType2> dataSource) : base(dataSource)
    {
    }

    public void Invoke(TParamType1 param1, TParamType2 param2)
    {
        CleanUp();

        foreach (var weakDelegate in invocationList)
        {
            weakDelegate.Invoke(param1, param2);
        }
    }

    public static WeakEvent<TParamType1, TParamType2> operator+(WeakEvent<TParamType1, TParamType2> evt, WeakDelegate<TParamType1, TParamType2> del)
    {
        // Requires a non-null evt, since its list is copied.
        WeakEvent<TParamType1, TParamType2> weakEvent = new WeakEvent<TParamType1, TParamType2>(evt);
        weakEvent.Add(del);
        return weakEvent;
    }

    public static WeakEvent<TParamType1, TParamType2> operator-(WeakEvent<TParamType1, TParamType2> evt, WeakDelegate<TParamType1, TParamType2> del)
    {
        WeakEvent<TParamType1, TParamType2> weakEvent = new WeakEvent<TParamType1, TParamType2>(evt);
        weakEvent.Remove(del);
        return weakEvent;
    }
}
