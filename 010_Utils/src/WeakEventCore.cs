/*
 * Keeps the list of weak delegates behind each WeakEvent: Add and Remove edit it, CleanUp drops
 * entries whose IsAlive is false, and the copy constructor lets the operators build a new event
 * from an old one.
 */
using System.Collections.Generic;

public abstract class WeakEventCore<TWeakDelegateType>
    where TWeakDelegateType : IWeakDelegate
{
    protected List<TWeakDelegateType> invocationList;

    public WeakEventCore()
    {
        invocationList = new List<TWeakDelegateType>();
    }

    public WeakEventCore(WeakEventCore<TWeakDelegateType> dataSource)
    {
        // Shallow copy: both lists refer to the same delegate objects.
        invocationList = new List<TWeakDelegateType>(dataSource.invocationList);
    }

    /// <summary>
    /// Static, so shared by every event with the same delegate type; CleanUp empties it after each
    /// use.
    /// </summary>
    static List<TWeakDelegateType> removeCandidates = new List<TWeakDelegateType>();

    public void Clear()
    {
        invocationList.Clear();
    }

    protected void CleanUp()
    {
        // Dead entries are gathered first, because removing from a List during its foreach throws
        // InvalidOperationException.
        foreach (var weakDelegate in invocationList)
        {
            if (!weakDelegate.IsAlive())
            {
                removeCandidates.Add(weakDelegate);
            }
        }

        foreach (var weakDelegate in removeCandidates)
        {
            invocationList.Remove(weakDelegate);
        }

        removeCandidates.Clear();
    }

    protected void Add(TWeakDelegateType del)
    {
        // Null and duplicates are ignored; duplicates are judged by the delegate's Equals.
        if (del != null && !invocationList.Contains(del))
        {
            invocationList.Add(del);
        }
    }

    protected void Remove(TWeakDelegateType del)
    {
        if (del != null && invocationList.Contains(del))
        {
            invocationList.Remove(del);
        }
    }
}
