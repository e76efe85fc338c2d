/// <summary>
/// Three-argument form of the weak delegate: the delegate's target and method go into a
/// WeakDelegateCore, Invoke hands the core a packed argument array, and equality is decided by the
/// cores so WeakEventCore can match entries.
/// </summary>
public class WeakDelegate<TParamType1, TParamType2, TParamType3> : IWeakDelegate
{
	public delegate void _Delegate(TParamType1 param1, TParamType2 param2, TParamType3 param3);
	
	WeakDelegateCore core;
	
	public WeakDelegate(_Delegate del)
	{
		// Throws NullReferenceException for a null del; the implicit conversion avoids this by
		// returning null.
		core = new WeakDelegateCore(del.Target, del.Method);
	}
	
	/// <summary>
	/// Shared by all instances with the same three type arguments and refilled on each Invoke.
	/// </summary>
	static object[] parametersArray = { null, null, null};
	
	public bool IsAlive()
	{
		return core.IsAlive;
	}
	
	public void Invoke(TParamType1 param1, TParamType2 param2, TParamType3 param3)
	{
		parametersArray[0] = param1;
		parametersArray[1] = param2;
		parametersArray[2] = param3;
		
		core.Invoke(parametersArray);

		// Cleared so the static array stops referring to the arguments once the call returns.
		parametersArray[0] = null;
		parametersArray[1] = null;
		parametersArray[2] = null;
	}
	
	#region Equals
	
	#region Override
	public override bool Equals(object obj)
	{
		WeakDelegate<TParamType1, TParamType2, TParamType3> deleg = obj as WeakDelegate<TParamType1, TParamType2, TParamType3>;
		
		if (deleg == null)
		{
			// Reached for null or a foreign type, where reference comparison gives false.
			return base.Equals(obj);
		}
		else
		{
			return this == deleg;
		}
	}
	#endregion
	
	#region Operators
	
	public static implicit operator WeakDelegate<TParamType1, TParamType2, TParamType3> (_Delegate del)
	{
		if (del == null)
		{
			return null;
		}
		
		return new WeakDelegate<TParamType1, TParamType2, TParamType3>(del);
	}
	
	public static bool operator ==(WeakDelegate<TParamType1, TParamType2, TParamType3> del1, WeakDelegate<TParamType1, TParamType2, TParamType3> del2)
	{
		// (null, null) is true and one null gives false; object casts keep this from recursing.
		bool isNull = (object)del1 == null && (object)del2 == null;
		
		if ((object)del1 != null && (object)del2 != null)
		{
			isNull = del1.core == del2.core;
		}
		
		return isNull;
	}

	public static bool operator !=(WeakDelegate<TParamType1, TParamType2, TParamType3> del1, WeakDelegate<TParamType1, TParamType2, TParamType3> del2)
	{ 
		return !(del1 == del2);
	}
	#endregion
	#endregion
}
