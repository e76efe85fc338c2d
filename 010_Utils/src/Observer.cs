/*
 * Gives a small subscribe, unsubscribe and raise interface over WeakEvent, with one class for
 * handlers taking zero parameters and further classes for one to four. Each class keeps one
 * WeakEvent field and forwards every call to it: Subscribe and UnSubscribe use its += and -=
 * operators, and RaiseEvent calls Invoke with the given arguments. Assign replaces that field with
 * a new WeakEvent built from the source observer's event.
 */
using UnityEngine;

public class Observer {
    WeakEvent Event = new WeakEvent();
    public Observer() { }
    public void Subscribe(WeakDelegate._Delegate del) { Event += del; }
    public void UnSubscribe(WeakDelegate._Delegate del) { Event -= del; }
    public void RaiseEvent() { Event.Invoke(); }
    /// <summary>
    /// After this, whatever this observer's old WeakEvent held is no longer reachable through it;
    /// src's field is only read here.
    /// </summary>
    public void Assign(Observer src) { Event = new WeakEvent(src.Event); }
}

/// <summary>
/// Same pattern as above, with one argument passed to Invoke when RaiseEvent is called.
/// </summary>
public class Observer<TParamType> {
    WeakEvent<TParamType> Event = new WeakEvent<TParamType>();
    public Observer() { }
    public void Subscribe(WeakDelegate<TParamType>._Delegate del) { Event += del; }
    public void UnSubscribe(WeakDelegate<TParamType>._Delegate del) { Event -= del; }
    public void RaiseEvent(TParamType param) { Event.Invoke(param); }
    public void Assign(Observer<TParamType> src) { Event = new WeakEvent<TParamType>(src.Event); }
}

/// <summary>
/// Same pattern again, with two arguments forwarded to Invoke in the given order.
/// </summary>
public class Observer<TParamType1, TParamType2> {
    WeakEvent<TParamType1, TParamType2> Event = new WeakEvent<TParamType1, TParamType2>();
    public Observer() { }
    public void Subscribe(WeakDelegate<TParamType1, TParamType2>._Delegate del) { Event += del; }
    public void UnSubscribe(WeakDelegate<TParamType1, TParamType2>._Delegate del) { Event -= del; }
    public void RaiseEvent(TParamType1 param1, TParamType2 param2) { Event.Invoke(param1, param2); }
    public void Assign(Observer<TParamType1, TParamType2> src) { Event = new WeakEvent<TParamType1, TParamType2>(src.Event); }
}

/// <summary>
/// Same pattern again, with three arguments forwarded to Invoke in the given order.
/// </summary>
public class Observer<TParamType1, TParamType2, TParamType3> {
    WeakEvent<TParamType1, TParamType2, TParamType3> Event = new WeakEvent<TParamType1, TParamType2, TParamType3>();
    public Observer() { }
    public void Subscribe(WeakDelegate<TParamType1, TParamType2, TParamType3>._Delegate del) { Event += del; }
    public void UnSubscribe(WeakDelegate<TParamType1, TParamType2, TParamType3>._Delegate del) { Event -= del; }
    public void RaiseEvent(TParamType1 param1, TParamType2 param2, TParamType3 param3) { Event.Invoke(param1, param2, param3); }
    public void Assign(Observer<TParamType1, TParamType2, TParamType3> src) { Event = new WeakEvent<TParamType1, TParamType2, TParamType3>(src.Event); }
}

/// <summary>
/// Same pattern again, with four arguments forwarded to Invoke in the given order.
/// </summary>
public class Observer<TParamType1, TParamType2, TParamType3, TParamType4> {
    WeakEvent<TParamType1, TParamType2, TParamType3, TParamType4> Event = new WeakEvent<TParamType1, TParamType2, TParamType3, TParamType4>();
    public Observer() { }
    public void Subscribe(WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4>._Delegate del) { Event += del; }
    public void UnSubscribe(WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4>._Delegate del) { Event -= del; }
    public void RaiseEvent(TParamType1 param1, TParamType2 param2, TParamType3 param3, TParamType4 param4) { Event.Invoke(param1, param2, param3, param4); }
    public void Assign(Observer<TParamType1, TParamType2, TParamType3, TParamType4> src) { Event = new WeakEvent<TParamType1, TParamType2, TParamType3, TParamType4>(src.Event); }
}
