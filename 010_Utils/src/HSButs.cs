/*
 * Timed commands that spread an effect over a duration. The base Process counts a timer down and
 * stores in normalDeltaTime the fraction of the duration that this step used. The subclasses scale
 * their value by that fraction, so the whole value has been applied once the timer reaches zero.
 */
using System;

public class HSBaseCommand
{
    public float duration;
    public float timer;
    public bool interrupt;
    public float normalDeltaTime;

	public HSBaseCommand(float time)
	{
		timer = duration = time;
	}
    public ObvoNexGameObject GetObject(int ObjectId)
    {
        return GameObjectUtils.GetObjectById(ObjectId);		
    }

    public virtual bool Process(float deltaTime)
    {
        float curt = timer;
        timer -= deltaTime;
        if (timer < 0) timer = 0;

        // Example: duration 2, timer 0.2 and deltaTime 0.5 give timer 0 and normalDeltaTime 0.1. A
        // zero duration gives 1 and finishes on the first call.
        if (duration == 0)
            normalDeltaTime = 1;
        else
            normalDeltaTime = (curt - timer) / duration;

        return timer <= 0;
    }
}

public class HSChangeObjectAttribute : HSBaseCommand
{
    public ObjectAttribute attr;
    public float value;
    public Int32 ObjectId;

    ObvoNexGameObject sgo = null;
    public HSChangeObjectAttribute(Int32 _ObjectId, ObjectAttribute _attr, float _value, float time)
        : base(time)
    {
        interrupt = false;
        ObjectId = _ObjectId;
        attr = _attr;
        value = _value;
		
        // The object is looked up once, at construction; if it is missing or dead, Process only
        // counts down.
        sgo = GetObject(_ObjectId);
    }

    /// <summary>
    /// Heals by value times this step's fraction, capped at MaxHealth, and ignores other
    /// attributes. Example: with value 100 and duration 2, a 0.5 step adds 25.
    /// </summary>
    public override bool Process(float deltaTime)
    {
        bool suc = base.Process(deltaTime);

        if (sgo != null && sgo.IsAlive())
        {
            switch (attr)
            {
                case ObjectAttribute.Health:
                    {
                        {
                            float newHealth = sgo.Health + value * normalDeltaTime;
                            if (newHealth > sgo.MaxHealth)
                                newHealth = sgo.MaxHealth;
                            sgo.Health = newHealth;
                        }                       
                    }
                    break;
            }
        }

        return suc;
    }
}

public class HSTakeDamage : HSBaseCommand
{
	public float value;
	public Int32 ObjectId;

	ObvoNexGameObject sgo = null;
	public HSTakeDamage(Int32 _ObjectId, float damage, float time)
		: base(time)
	{
		interrupt = false;
		value = damage;
		ObjectId = _ObjectId;

		sgo = GetObject(_ObjectId);
	}

	public override bool Process(float deltaTime)
	{
		bool suc = base.Process(deltaTime);
		if (sgo != null && sgo.IsAlive())
		{
            sgo.TakeDamage(value * normalDeltaTime, null);
		}
		return suc;
	}
}

public class HSWait : HSBaseCommand
{
	public HSWait(float time)
		: base(time)
	{
		interrupt = true;
	}
}
