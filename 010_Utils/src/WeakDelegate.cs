using System;
using System.Reflection;

/// <summary>
/// a class that holds a weak reference to a delegate, so the delegate will not prevent the garbage collector from collecting em.
/// </summary>
public class WeakDelegateCore
{
	/// <summary>
	/// objRef is a weak reference to the class instance.
	/// method is the method info of the method to call.
	/// </summary>
	private WeakReference objRef;
	/// <summary>
	/// The method is held strongly, and only the target object is held weakly.
	/// </summary>
	private MethodInfo method;
	private bool isStatic;

	/// <summary>
	/// Create a new reference to the delegate.
	/// </summary>
	/// <param name="obj">the object of the delegate to create.</param>
	/// <param name="method">the method info of the delegate to create.</param>
	public WeakDelegateCore(object obj, MethodInfo method)
	{
		this.method = method;
		// A null target marks a static method, which always counts as alive.
		isStatic = obj == null;
		if (!isStatic)
		{
			// The weak reference lets the target be collected while it is still subscribed.
			this.objRef = new WeakReference(obj);
		}
	}

	/// <summary>
	/// Check if the weak reference is alive.
	/// </summary>
	public bool IsAlive { get { return isStatic || (objRef != null && objRef.IsAlive); } }
	/// <summary>
    /// Invoke the method.
	/// </summary>
	/// <param name="parameters"> The parameters for the method invokation to execute, if any.</param>
	public void Invoke(object[] parameters)
	{				
		// Once the target is collected, Target is null and invoking an instance method throws
		// TargetException, so check IsAlive before calling. Exceptions thrown by the method arrive
		// wrapped in TargetInvocationException.
		if (isStatic)
			method.Invoke(null,
			              BindingFlags.Static |
						  BindingFlags.Public |
						  BindingFlags.NonPublic,
						  null, parameters, null);
		else
			method.Invoke(objRef.Target,
			              BindingFlags.Static |
			              BindingFlags.Public |
			              BindingFlags.NonPublic,
			              null, parameters, null);
	}
		

	/// <summary>
	/// Check whether this instance is equal to another.
	/// </summary>
	/// <param name="core1">a WeakDelegateCore instance 1 to compare the other to.</param>
	/// <param name="core2">a WeakDelegateCore instance 2.</param>
	public static bool operator ==(WeakDelegateCore core1, WeakDelegateCore core2)
	{
		// Two nulls are equal, and exactly one null is unequal.
		bool equal = (object)core1 == null && (object)core2 == null;
		if ((object)core1 != null && (object)core2 != null)
		{
			equal = core1.isStatic == core2.isStatic;
			if (!core1.isStatic && !core2.isStatic)
			{
				// Targets are read at comparison time and compared by reference. Two collected
				// targets both read null and so match each other.
				equal = equal && core1.objRef.Target == core2.objRef.Target;
			}
			// MethodInfo instances are compared by reference.
			equal = equal && (object)core1.method == (object)core2.method;
		}
		return equal;
	}

	/// <summary>
	/// Check whether this instance is different than another.
	/// </summary>
	/// <param name="core1">a WeakDelegateCore instance 1 to compare the other to.</param>
	/// <param name="core2">a WeakDelegateCore instance 2.</param>
	public static bool operator !=(WeakDelegateCore core1, WeakDelegateCore core2)
	{
		return !(core1 == core2);
	}
}

/// <summary>
/// Represents a reference to a delegate of a regular _Delegate for a method with no parameters.
/// </summary>
public class WeakDelegate : IWeakDelegate
{
	private WeakDelegateCore core;
    public delegate void _Delegate();

    /// <summary>
	/// Create a new reference to the a delegate.
	/// </summary>
	/// <param name="del">the delegate to create.</param>
	public WeakDelegate(_Delegate del)
	{
        // Target is null for a static method, which makes the core treat it as static.
        this.core = new WeakDelegateCore(del.Target, del.Method);
	}

	/// <summary>
	/// Check whether this instance is alive.
	/// </summary>
	public bool IsAlive()
	{
		return core.IsAlive;
	}

    /// <summary>
	/// Invoke the method.
	/// </summary>
	public void Invoke()
	{
		core.Invoke(null);
	}

    /// <summary>
	/// Check whether this instance is equal to another.
	/// </summary>
	/// <param name="obj">the other instance to check on whether this instance is equal to.</param>
	public override bool Equals(object obj)
	{
		var other = obj as WeakDelegate;
		if (other == null)
		{
			// Arguments that are not a WeakDelegate fall back to reference equality.
			return base.Equals(obj);
		}
		return this == other;
	}

    /// <summary>
	/// Returns a new WeakDelegate instance for the given Delegate.
	/// </summary>
	/// <param name="del">the _Delegate instance to create from.</param>
	public static implicit operator WeakDelegate(_Delegate del)
	{
		// A null delegate converts to null instead of failing on del.Target in the constructor.
		if (del == null)
		{
			return null;
		}
		return new WeakDelegate(del);
	}
	
	/// <summary>
	/// Check whether this instance is equal to another.
	/// </summary>
	/// <param name="del1">a WeakDelegate instance 1 to compare the other to.</param>
	/// <param name="del2">a WeakDelegate instance 2.</param>
	public static bool operator ==(WeakDelegate del1, WeakDelegate del2)
	{
		bool equal = (object)del1 == null && (object)del2 == null;
		if ((object)del1 != null && (object)del2 != null)
		{
			equal = del1.core == del2.core;
		}
		return equal;
	}
	
	/// <summary>
	/// Check whether this instance is different than another.
	/// </summary>
	/// <param name="del1">a WeakDelegate instance 1 to compare the other to.</param>
	/// <param name="del2">a WeakDelegate instance 2.</param>
	public static bool operator !=(WeakDelegate del1, WeakDelegate del2)
	{
		return !(del1 == del2);
	}
}

/// <summary>
/// Represents a reference to a delegate of a typed WeakDelegate for a method with one parameter.
/// </summary>
public class WeakDelegate<TParamType> : IWeakDelegate
{
	private WeakDelegateCore core;
	public delegate void _Delegate(TParamType param);

	/// <summary>
	/// Create a new reference to the delegate.
	/// </summary>
	/// <param name="del">the delegate to create.</param>
	public WeakDelegate(_Delegate del)
	{
		this.core = new WeakDelegateCore(del.Target, del.Method);
	}
        
	/// <summary>
	/// Check whether this instance is alive.
	/// </summary>
	public bool IsAlive()
	{
		return core.IsAlive;
	}
		
	/// <summary>
	/// Used to avoid returning a new object on each call.
	/// </summary>
    private static object[] parametersArray = new object[1];

	/// <summary>
	/// Invoke the method with the given parameter.
	/// </summary>
	public void Invoke(TParamType param)
	{
		// The static array is shared by every instance with the same TParamType, so Invoke must
		// not run on two threads at once. Value-type arguments are boxed here.
		parametersArray[0] = param;
		core.Invoke(parametersArray);
		// The slot is cleared so the static array does not keep the argument alive after the call.
		parametersArray[0] = null;
	}
		
	/// <summary>
	/// Check whether this instance is equal to another.
	/// </summary>
	/// <param name="obj">the other instance to check on whether this instance is equal to.</param>
	public override bool Equals(object obj)
	{
		var other = obj as WeakDelegate<TParamType>;
		if (other == null)
		{
		    return base.Equals(obj);
		}
		return this == other;
	}
		
	/// <summary>
	/// Returns a new WeakDelegate of type TParamType instance for the given _Delegate of type TParamType.
	/// </summary>
	/// <param name="del">the _Delegate of type TParamType instance to create from.</param>
	public static implicit operator WeakDelegate<TParamType>(_Delegate del)
	{
		if (del == null)
		{
			return null;
		}
		return new WeakDelegate<TParamType>(del);
	}
		
	/// <summary>
	/// Check whether this instance is equal to another.
	/// </summary>
	/// <param name="del1">a WeakDelegate instance 1 to compare the other to.</param>
	/// <param name="del2">a WeakDelegate instance 2.</param>
	public static bool operator ==(WeakDelegate<TParamType> del1, WeakDelegate<TParamType> del2)
	{
		bool equal = (object)del1 == null && (object)del2 == null;
		if ((object)del1 != null && (object)del2 != null)
		{
			equal = del1.core == del2.core;
		}
		return equal;
	}
	
	/// <summary>
	/// Check whether this instance is different than another.
	/// </summary>
	/// <param name="del1">a WeakDelegate instance 1 to compare the other to.</param>
	/// <param name="del2">a WeakDelegate instance 2.</param>
	public static bool operator !=(WeakDelegate<TParamType> del1, WeakDelegate<TParamType> del2)
	{
		return !(del1 == del2);
	}
}
