/// <summary>
/// Parameterless weak event: Invoke prunes dead delegates before calling the others, and + and -
/// return a new event copied from the old one, so evt must not be null.
/// </summary>
public class WeakEvent : WeakEventCore<WeakDelegate>
{
    public WeakEvent() : base()
    {
    }

    public WeakEvent(WeakEvent dataSource) : base(dataSource)
    {
    }

    public void Invoke()
    {
        CleanUp();

        foreach (var weakDelegate in invocationList)
        {
            weakDelegate.Invoke();
        }
    }

    public static WeakEvent operator+(WeakEvent evt, WeakDelegate del)
    {
        WeakEvent weakEvent = new WeakEvent(evt);
        weakEvent.Add(del);
        return weakEvent;
    }

    public static WeakEvent operator-(WeakEvent evt, WeakDelegate del)
    {
        WeakEvent weakEvent = new WeakEvent(evt);
        weakEvent.Remove(del);
        return weakEvent;
    }
}
