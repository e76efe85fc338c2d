/// <summary>
/// Wraps a four-argument callback in a WeakDelegateCore built from the delegate's target and
/// method. IsAlive passes on the core's IsAlive, and Invoke packs the arguments into an object
/// array for the core to call. Equals and == compare the cores, which is how WeakEventCore finds
/// duplicates and entries to remove. A plain delegate converts implicitly, so a method group or
/// lambda can be passed wherever this wrapper is expected.
/// </summary>
public class WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4> : IWeakDelegate
{
    public delegate void _Delegate(TParamType1 param1, TParamType2 param2, TParamType3 param3, TParamType4 param4);
    
    WeakDelegateCore core;
    
    /// <summary>
    /// A null del throws NullReferenceException here; the implicit conversion returns null instead
    /// of calling this.
    /// </summary>
    public WeakDelegate(_Delegate del)
    {
        core = new WeakDelegateCore(del.Target, del.Method);
    }

    /// <summary>
    /// Static, so one array is shared by every instance with these same four type arguments and is
    /// reused on each Invoke.
    /// </summary>
    static object[] parametersArray = { null, null, null, null };
    
    public bool IsAlive()
    {
        return core.IsAlive;
    }
    
    public void Invoke(TParamType1 param1, TParamType2 param2, TParamType3 param3, TParamType4 param4)
    {
        // Value-type arguments are boxed as they are stored.
        parametersArray[0] = param1;
        parametersArray[1] = param2;
        parametersArray[2] = param3;
        parametersArray[3] = param4;
        
        core.Invoke(parametersArray);

        // Clearing drops the references, so the static array does not keep the last arguments
        // reachable after the call.
        parametersArray[0] = null;
        parametersArray[1] = null;
        parametersArray[2] = null;
        parametersArray[3] = null;
    }
    
    #region Equals
    
    #region Override
    public override bool Equals(object obj)
    {
        WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4> deleg = obj as WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4>;
        
        if (deleg == null)
        {
            // obj is null or of another type here, so object's reference comparison yields false.
            return base.Equals(obj);
        }
        else
        {
            return this == deleg;
        }
    }
    #endregion
    
    #region Operators
    
    public static implicit operator WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4> (_Delegate del)
    {
        if (del == null)
        {
            return null;
        }
        
        return new WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4>(del);
    }
    
    public static bool operator ==(WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4> del1, WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4> del2)
    {
        // Casting to object avoids calling this operator again. Both null gives true and (a, null)
        // gives false; when both are set, the result is the two cores compared with ==.
        bool isNull = (object)del1 == null && (object)del2 == null;
        
        if ((object)del1 != null && (object)del2 != null)
        {
            isNull = del1.core == del2.core;
        }
        
        return isNull;
    }

    public static bool operator !=(WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4> del1, WeakDelegate<TParamType1, TParamType2, TParamType3, TParamType4> del2)
    { 
        return !(del1 == del2);
    }
    #endregion
    #endregion
}
