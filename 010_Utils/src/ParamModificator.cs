/*
 * Keeps at most one timed float modifier per attribute, using descriptor objects from a fixed pool
 * that go back to the pool when replaced, expired or cleared. AddMod fills a pooled descriptor and
 * raises the observer with true for a stored descriptor and false for a removed one. FixedUpdate
 * counts timers down and drops expired entries. GetModificator yields 1 plus the value,
 * GetAbsolute the raw value, and ChangeModificatorValue spends the value as an absorbing budget.
 */
using System.Collections.Generic;

public class ParamModificator
{
	#region Private local constants
	
	/// <summary>
	/// Once all 16 descriptors sit in mods, AddMod logs an error and stores nothing, even when it
	/// would only replace an existing entry.
	/// </summary>
	private const int reserveCount = 16;
	
	#endregion

	#region Public local classes
	
	public class HCModDesc 
	{
		public AttrType atype;
		public float value;
		public float timer;
		public string cardId;
		public ModificatorSpecies species;
	}
	
	#endregion
	
	#region Agents
	
	private Dictionary<AttrType, HCModDesc> mods = null;
	private List<HCModDesc> reserve = null;
	
	#endregion
	
	#region Observers
	
	/// <summary>
	/// Init empties mods without raising this, unlike Reset and FixedUpdate.
	/// </summary>
	private readonly Observer<bool, HCModDesc> changeModificatorObserver = new Observer<bool, HCModDesc>();
	
	#endregion
	
	public ParamModificator()
	{
		mods = new Dictionary<AttrType, HCModDesc>();
		reserve = new List<HCModDesc>();

		for (int i = 0; i < reserveCount; i++)
		{
			HCModDesc desc = new HCModDesc();
			reserve.Add(desc);

		}
	}
	
	public Observer<bool, HCModDesc> ChangeModificatorObserver
	{
		get 
		{
			return this.changeModificatorObserver; 
		} 
	}
	
	public void AddMod(AttrType attribute, float time, float value, string cardId, ModificatorSpecies spec)
	{
		if (reserve.Count > 0)
		{
			HCModDesc desc = reserve[0];
			reserve.RemoveAt (0);

			desc.atype = attribute;
			desc.timer = time;
			desc.value = value;
			desc.cardId = cardId;
			desc.species = spec;

			// Replacing an existing modifier for the same attribute takes a new descriptor; the
			// replaced one is reported removed and returned to the pool.
			HCModDesc replaced;
			if (mods.TryGetValue(attribute, out replaced))
			{
				ChangeModificatorObserver.RaiseEvent(false, replaced);
				reserve.Add(replaced);
			}
			mods[attribute] = desc;
			ChangeModificatorObserver.RaiseEvent(true, desc);
		}
		else
		{
			DebugExtension.LogError("GameObjectParamModificator: mods count is exceeded");
		}
	}
	
	public List<HCModDesc> GetAppliedCard()
	{
		List<HCModDesc> ret = new List<HCModDesc> ();

		foreach(KeyValuePair<AttrType, HCModDesc> pair in mods)
		{
			ret.Add (pair.Value);
		}

		return ret;
	}

	/// <summary>
	/// AddMod always sets atype to the key it stores under, so this scan returns the same as
	/// looking up the key directly, or null when it is absent.
	/// </summary>
	public string GetAppliedCardID(AttrType attribute)
	{
		foreach(KeyValuePair<AttrType, HCModDesc> pair in mods)
		{
			if (pair.Value.atype == attribute)
				return pair.Value.cardId;
		}

		return null;
	}

	public bool IsModificatorExist(AttrType attribute)
	{
		bool exist = mods.ContainsKey(attribute);

		return exist;
	}
	
	public float GetModificator(AttrType attribute)
	{
		float value = 1f;
		HCModDesc desc;
		if (mods.ContainsKey(attribute) && mods.TryGetValue(attribute, out desc))
		{
			value += desc.value;
		}
		return value;
	}
	
	/// <summary>
	/// Returns the part of the amount the modifier does not absorb. With 5 stored, a hit of 3
	/// leaves 2 and returns 0. A hit of 4 then leaves -2, returns min(4, 2) = 2 and zeroes the
	/// timer, so the next FixedUpdate removes the modifier. With no modifier, the full amount comes
	/// back.
	/// </summary>
	public float ChangeModificatorValue(AttrType attribute, float value)
	{
		float itervalue = value;
		if (mods.ContainsKey(attribute))
		{
			mods[attribute].value -= itervalue;
			if(mods[attribute].value < 0f)
			{
				// Only this hit's own excess passes, also when an earlier hit has already spent the modifier.
				itervalue = System.Math.Min(value, mods[attribute].value*-1);
				mods[attribute].timer = 0f;
			}
			else
			{
				itervalue = 0f;
			}
		}
		return itervalue;
	}

	public float GetAbsolute(AttrType attribute)
	{
		float value = 0;
		HCModDesc desc;
		if (mods.ContainsKey(attribute) && mods.TryGetValue(attribute, out desc))
		{
			value += desc.value;
		}
		return value;
	}

	/// <summary>
	/// Resets the mods, remove all.
	/// </summary>
	public void Init()
	{
		foreach (var pair in mods)
		{
			reserve.Add (pair.Value);
		}
		
		// clear the collection
		mods.Clear();
	}

	/// <summary>
	/// Raises removal events, pools descriptors and removes them from the dictionary.
	/// </summary>
	public void Reset()
	{
		foreach (var pair in mods)
		{
			ChangeModificatorObserver.RaiseEvent(false, pair.Value);
			reserve.Add (pair.Value);
		}
		mods.Clear();
	}
	
	/// <summary>
	/// The scan restarts after each removal because the dictionary cannot change during
	/// enumeration. It stops once a full pass finds no timer at or below zero.
	/// </summary>
	public void FixedUpdate(float deltaTime)
	{
		bool check = false;

		foreach (var pair in mods)
		{
			pair.Value.timer -= deltaTime;
		}

		while (check == false)
		{
			check = true;

			foreach (var pair in mods)
			{
				if (pair.Value.timer <= 0)
				{
					check = false;

					reserve.Add(pair.Value);
					mods.Remove(pair.Key);
					
					ChangeModificatorObserver.RaiseEvent(false, pair.Value);
					break;
				}
			}
		}
	}
}
