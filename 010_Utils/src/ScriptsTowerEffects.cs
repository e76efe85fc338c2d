/*
 * Action scripts for buffs, healing and strikes. The buff scripts change attributes of the object
 * picked on the map through ChangeObjectAttribute, as Positive modifiers lasting time. The strike
 * scripts act at touchVector3 from ProcessCardScript and leave ProcessScript empty. In GetTokens,
 * percentage fields become strings with a "%" suffix, while other values stay numeric.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Добавить выбраной башне процент к дамагу
/// </summary>
public class ActionAddDamage : BaseActionScript
{
    public float damage = 0;
    public float time = 0;

    public override void ProcessScript(int ObjectId)
    {
        // damage is passed unscaled; damage 25 with time 10 gives the Damage modifier 25 for 10.
        ChangeObjectAttribute(ObjectId, AttrType.Damage, damage, time, ModificatorSpecies.Positive);
    }

    public override void ProcessCardScript()
    {
    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        // Formatted as text, so damage 25 gives "25%", while %time% stays a float.
        tokens.Add("%damage%", damage.ToString()+"%");
        tokens.Add("%time%", time);
        return tokens;
    }

}

/// <summary>
/// Увеличивает выбраной башне процент к дамагу и процент максимальной скорости
/// </summary>
public class ActionAddDamageAndMaxSpeed : BaseActionScript
{
    public float damage = 0;
    public float maxspeed = 0;
    public float time = 0;

    public override void ProcessScript(int ObjectId)
    {
        // The speed modifier is applied before the damage modifier, and both share the same time.
        ChangeObjectAttribute(ObjectId, AttrType.MaxSpeed, maxspeed, time, ModificatorSpecies.Positive);
        ChangeObjectAttribute(ObjectId, AttrType.Damage, damage, time, ModificatorSpecies.Positive);
    }

    public override void ProcessCardScript()
    {
    }

    public override Dictionary<string, object> GetTokens()
    {
        // No %maxspeed% token is produced here, only damage and time.
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        tokens.Add("%damage%", damage.ToString() + "%");
        tokens.Add("%time%", time);
        return tokens;
    }
}

/// <summary>
/// Увеличивает выбраной башне процент к максимальной скорости
/// </summary>
public class ActionAddMaxSpeed : BaseActionScript
{
    public float maxspeed = 0;
    public float time = 0;

    public override void ProcessScript(int ObjectId)
    {
        ChangeObjectAttribute(ObjectId, AttrType.MaxSpeed, maxspeed, time, ModificatorSpecies.Positive);
    }

    public override void ProcessCardScript()
    {

    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        tokens.Add("%maxspeed%", maxspeed.ToString() + "%");
        tokens.Add("%time%", time);
        return tokens;
    }
}

/// <summary>
/// При наложении на врага - будет гореть
/// </summary>
public class ActionBurn : BaseActionScript
{
    public float lifetime;
    public float zoneradius;
    public float damagepersecond;

    public override void ProcessScript(int ObjectId)
    {

    }

    public override void ProcessCardScript()
    {
        // The burn zone is created at the touched point instead of on a chosen object, using
        // lifetime, zoneradius and damagepersecond as they are.
        PlayNapalmStrike( touchVector3, lifetime, zoneradius, damagepersecond);
    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        // zoneradius is not exposed as a token.
        tokens.Add("%damagepersecond%", damagepersecond);
        tokens.Add("%lifetime%", lifetime);
        return tokens;
    }
}

/// <summary>
/// При наложении эффекта выбраной техники - регенерится
/// </summary>
public class ActionRegen : BaseActionScript
{
    public float health;
    public float time;

    public override void ProcessScript(int ObjectId)
    {
        // health goes in unscaled, whereas ASCardPointLaserStrike divides its damage by time
        // first.
        ChangeObjectAttribute(ObjectId, AttrType.AddHealth, health, time, ModificatorSpecies.Positive);
    }

    public override void ProcessCardScript()
    {
    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        tokens.Add("%health%", health);
        tokens.Add("%time%", time);
        return tokens;
    }
}

/// <summary>
/// Добавляет тип объекта броню на время
/// </summary>
public class ActionShield : BaseActionScript
{
    public float armor;
    public float time;

    public override void ProcessScript(int ObjectId)
    {
        // armor is scaled by 100 for the modifier, so armor 0.3 passes 30 to BlockDamage.
        ChangeObjectAttribute(ObjectId, AttrType.BlockDamage, armor * 100f, time, ModificatorSpecies.Positive);
    }

    public override void ProcessCardScript()
    {
    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        tokens.Add("%time%", time);
        // The token uses the unscaled value, so armor 0.3 shows as "0.3%".
        tokens.Add("%armor%", armor.ToString() + "%");
        return tokens;
    }
}

/// <summary>
/// Ракетный удар в указаной точке
/// </summary>
public class ActionStrike : BaseActionScript
{
     public int missilescount;
    public float missiledamage;

    public override void ProcessScript(int ObjectId)
    {

    }

    public override void ProcessCardScript()
    {
        // Missiles target the touched point, and the fixed vector (0, 100, 0) is passed along with
        // the count and the per-missile damage.
        PlayMissileStrike( touchVector3, missilescount,  missiledamage, new Vector3(0, 100, 0));
    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        tokens.Add("%missiledamage%", missiledamage);
        // The key is %missilecount%, spelled differently from the field missilescount.
        tokens.Add("%missilecount%", missilescount);
        return tokens;
    }
}

/// <summary>
/// Area bombing
/// </summary>
public class AreaBombing : BaseActionScript
{
    public float damagePerBomb = 30.0f;
    public override void ProcessScript(int ObjectId)
    {
    }

    public override void ProcessCardScript()
    {
        PlayBomberStrike(touchVector3, damagePerBomb);
    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        // The token shows four times the per-bomb damage, so the default of 30 yields 120.
        tokens.Add("%damage%", damagePerBomb * 4);
        return tokens;
    }
}
