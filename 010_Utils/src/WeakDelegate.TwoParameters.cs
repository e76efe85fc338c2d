/// <summary>
/// Two-argument weak delegate: it stores a WeakDelegateCore made from the delegate's target and
/// method, forwards IsAlive and Invoke to it, and treats two wrappers as equal when their cores
/// compare equal.
/// </summary>
public class WeakDelegate<TParamType1, TParamType2> : IWeakDelegate
{
	public delegate void _Delegate(TParamType1 param1, TParamType2 param2);
	
	WeakDelegateCore core;
	
	public WeakDelegate(_Delegate del)
	{
		// A null del throws NullReferenceException; convert through the implicit operator to get
		// null instead.
		core = new WeakDelegateCore(del.Target, del.Method);
	}
	
	/// <summary>
	/// One array per pair of type arguments, shared by all such instances.
	/// </summary>
	static object[] parametersArray = { null, null};
	
	public bool IsAlive()
	{
		return core.IsAlive;
	}
	
	public void Invoke(TParamType1 param1, TParamType2 param2)
	{
		parametersArray[0] = param1;
		parametersArray[1] = param2;
		
		core.Invoke(parametersArray);

		// Releases the argument references held by the static array.
		parametersArray[0] = null;
		parametersArray[1] = null;
	}
	
	#region Equals
	
	#region Override
	public override bool Equals(object obj)
	{
		WeakDelegate<TParamType1, TParamType2> deleg = obj as WeakDelegate<TParamType1, TParamType2>;
		
		if (deleg == null)
		{
			// Null or another type: reference equality, so false.
			return base.Equals(obj);
		}
		else
		{
			return this == deleg;
		}
	}
	#endregion
	
	#region Operators
	
	public static implicit operator WeakDelegate<TParamType1, TParamType2> (_Delegate del)
	{
		if (del == null)
		{
			return null;
		}
		
		return new WeakDelegate<TParamType1, TParamType2>(del);
	}
	
	public static bool operator ==(WeakDelegate<TParamType1, TParamType2> del1, WeakDelegate<TParamType1, TParamType2> del2)
	{
		// True for two nulls, false when only one is null, otherwise the cores decide.
		bool isNull = (object)del1 == null && (object)del2 == null;
		
		if ((object)del1 != null && (object)del2 != null)
		{
			isNull = del1.core == del2.core;
		}
		
		return isNull;
	}

	public static bool operator !=(WeakDelegate<TParamType1, TParamType2> del1, WeakDelegate<TParamType1, TParamType2> del2)
	{ 
		return !(del1 == del2);
	}
	#endregion
	#endregion
}
