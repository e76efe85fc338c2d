/*
 * Holds one cached value of a fixed type per entry. Each subclass stores a float, int or string
 * and overrides only the matching getter, while the base getters throw, so callers must know which
 * type an entry holds before reading it.
 */
using UnityEngine;

public class RCCacheEntryFloat : RCCacheEntryBase
{
    float value;
    public RCCacheEntryFloat(float value)
    {
        this.value = value;
    }

    public override float GetFloat()
    {
        return value;
    }
}

public class RCCacheEntryInt : RCCacheEntryBase
{
    int value;
    public RCCacheEntryInt(int value)
    {
        this.value = value;
    }

    public override int GetInt()
    {
        return value;
    }
}

public class RCCacheEntryString : RCCacheEntryBase
{
    string value;
    public RCCacheEntryString(string value)
    {
        this.value = value;
    }

    public override string GetString()
    {
        return value;
    }
}

/// <summary>
/// Calling a getter for the wrong type, such as GetFloat on an int entry, reaches these throwing
/// defaults.
/// </summary>
public abstract class RCCacheEntryBase
{
    protected RCCacheEntryBase()
    {
    }

    public virtual string GetString()
    {
        throw new System.Exception("This entry is not intented to store value of type string");
    }

    public virtual float GetFloat()
    {
        throw new System.Exception("This entry is not intented to store value of type float");
    }

    public virtual int GetInt()
    {
        throw new System.Exception("This entry is not intented to store value of type int");
    }
}
