/*
 * Card action scripts, each a BaseActionScript that acts in one of two ways. Card-wide effects run
 * in ProcessCardScript using inherited context such as ownerPlayerId, touchVector3 or focusObject.
 * Targeted effects run in ProcessScript for the ObjectId picked on the map, and the other method
 * is left empty. GetTokens returns placeholder-to-value pairs such as "%time%" for the card text,
 * or null when a card has none. Effect strength comes from public fields whose defaults are 0.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Добавляет артиллерию
/// </summary>
public class ASCardAddArty : BaseActionScript
{
    public override void ProcessScript(int ObjectId)
    {
    }

    public override void ProcessCardScript()
    {
        // Summons a single Artillery unit; no position or target is passed.
        SummonUnit(UnitType.Artillery);
    }

    public override Dictionary<string, object> GetTokens()
    {
        return null;
    }
}

/// <summary>
/// Добавляет 2 бадди
/// </summary>
public class ASCardAddBuggy : BaseActionScript
{
    public override void ProcessScript(int ObjectId)
    {
    }

    public override void ProcessCardScript()
    {
        // Two separate calls, so each card summons two buggies.
        SummonUnit(UnitType.Buggy);
        SummonUnit(UnitType.Buggy);
    }

    public override Dictionary<string, object> GetTokens()
    {
        return null;
    }
}

/// <summary>
/// Добавляет деньги
/// </summary>
public class ASCardAddCredits : BaseActionScript
{
    public int credits = 0;

    public override void ProcessScript(int ObjectId)
    {
      
    }

    public override void ProcessCardScript()
    {
        // credits goes to the card's owner unchanged; with the default of 0, nothing is added.
        AddMoney(ownerPlayerId, credits);
    }

    public override Dictionary<string, object> GetTokens()
    {
        return null;
    }
}

/// <summary>
/// Добавляет танк-шелл с дополнительной бронёй
/// </summary>
public class ASCardAddExtraTank : BaseActionScript
{
    public override void ProcessScript(int ObjectId)
    {
    }

    public override void ProcessCardScript()
    {
        SummonUnit(UnitType.ExtraTank);
    }

    public override Dictionary<string, object> GetTokens()
    {
        return null;
    }
}

/// <summary>
/// Добавляет тяжелый танк
/// </summary>
public class ASCardAddTank : BaseActionScript
{
    public override void ProcessScript(int ObjectId)
    {
    }

    public override void ProcessCardScript()
    {
        SummonUnit(UnitType.HeavyTank);
    }

    public override Dictionary<string, object> GetTokens()
    {
        return null;
    }
}

/// <summary>
/// Ставит мины
/// </summary>
public class ASCardAreaMining : BaseActionScript
{
    public int mines = 0;

    public float damage = 0;

    public override void ProcessScript(int ObjectId)
    {
    }

    public override void ProcessCardScript()
    {
        // The mine field is placed at the touched point, with mines and damage taken straight from
        // the fields.
        PlaceMineField(touchVector3, mines, damage);
    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        // Values are added as numbers (int mines, float damage), not as preformatted strings.
        tokens.Add("%mines%", mines);
        tokens.Add("%damage%", damage);
        return tokens;
    }
}

/// <summary>
/// Двойной доход
/// </summary>
public class ASCardDoubleCredits : BaseActionScript
{
    public float time = 0;

    public override void ProcessScript(int ObjectId)
    {
    }

    public override void ProcessCardScript()
    {
        // The owner's player id is passed in the object-id position, so the GainMoneyMultiplier
        // modifier goes to the player, with the fixed value 100 lasting for time and marked
        // Neutral.
        ChangeObjectAttribute(ownerPlayerId, AttrType.GainMoneyMultiplier, 100, time, ModificatorSpecies.Neutral);
    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        tokens.Add("%time%", time);
        return tokens;
    }

}

/// <summary>
/// Дает возможность приказать без карты - 1 приказ
/// </summary>
public class ASCardFreeNextOrder : BaseActionScript
{
    public override void ProcessScript(int ObjectId)
    {
    }

    public override void ProcessCardScript()
    {
        SetOneFreeCard(ownerPlayerId);
    }

    public override Dictionary<string, object> GetTokens()
    {
        return null;
    }
}

/// <summary>
/// следующая фаза бесплатно
/// </summary>
public class ASCardFreeNextPhase : BaseActionScript
{
    public override void ProcessScript(int ObjectId)
    {
    }

    public override void ProcessCardScript()
    {
        AddPhase(ownerPlayerId);
    }

    public override Dictionary<string, object> GetTokens()
    {
        return null;
    }
}

/// <summary>
/// Лазерный обстрел башни
/// </summary>
public class ASCardPointLaserStrike : BaseActionScript
{
    public int takeDamage = 0;
    public float time = 0;
    
    public override void ProcessScript(int ObjectId)
    {
        // takeDamage is negated as an int and then divided by the float time, giving a float rate.
        // For example, takeDamage 100 and time 5 give -20 applied for 5. If time is 0, the result
        // is negative infinity, or NaN when takeDamage is also 0.
        ChangeObjectAttribute(ObjectId, AttrType.AddHealth, -takeDamage / time, time, ModificatorSpecies.Negative);
    }

    public override void ProcessCardScript()
    {
    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        // Only the total damage becomes a token; time is not exposed.
        tokens.Add("%damage%", takeDamage);
        return tokens;
    }
}

/// <summary>
/// тактический удар по башне
/// </summary>
public class ASCardPointTakticalStrike : BaseActionScript
{
    public float damage = 0;

    public override void ProcessScript(int ObjectId)
    {
        // Damage reaches the chosen object through PlayFighterStrike instead of an attribute
        // modifier.
        PlayFighterStrike(ObjectId, damage);
    }

    public override void ProcessCardScript()
    {
    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        tokens.Add("%damage%", damage);
        return tokens;
    }
}

/// <summary>
/// Восстанавливает павшую башню
/// </summary>
public class ASCardRepairTower : BaseActionScript
{
    public override void ProcessScript(int ObjectId)
    {
    }

    public override void ProcessCardScript()
    {
        // Uses the inherited focusObject instead of an ObjectId, so this card acts through the
        // card-wide path.
        TryResurect(focusObject);
    }

    public override Dictionary<string, object> GetTokens()
    {
        return null;
    }
}

/// <summary>
/// Врага заморозить
/// </summary>
public class ASCardStopEnemyMove : BaseActionScript
{
    public float time = 0;

    public override void ProcessScript(int ObjectId)
    {
        // Two Negative modifiers with the same duration: MaxSpeed lowered by 100, and DisableFire
        // with value 0.
        ChangeObjectAttribute(ObjectId, AttrType.MaxSpeed, -100, time, ModificatorSpecies.Negative);
        ChangeObjectAttribute(ObjectId, AttrType.DisableFire, 0, time, ModificatorSpecies.Negative);
    }

    public override void ProcessCardScript()
    {
    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        tokens.Add("%time%", time);
        return tokens;
    }
}

/// <summary>
/// У врага на время отключается использование карт
/// </summary>
public class ASCardStopEnemyOrders : BaseActionScript
{
    public float time = 0;

    public override void ProcessScript(int ObjectId)
    {
    }

    public override void ProcessCardScript()
    {
        // Each opposing player gets its own BlockUseCards modifier; an empty list leaves the card
        // without effect.
        List<int> interesting = GetOppositePlayers(ownerPlayerId);

        foreach(int target in interesting)
        {
            ChangeObjectAttribute(target, AttrType.BlockUseCards, 0, time, ModificatorSpecies.Negative);
        }
    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        tokens.Add("%time%", time);
        return tokens;
    }
}

/// <summary>
/// Отключить пушки врага на время
/// </summary>
public class ASCardStopEnemyTowers : BaseActionScript
{
    public float time = 0;

    public override void ProcessScript(int ObjectId)
    {
        // The same DisableFire modifier as ASCardStopEnemyMove, but without the speed change.
        ChangeObjectAttribute(ObjectId, AttrType.DisableFire, 0, time, ModificatorSpecies.Negative);
    }

    public override void ProcessCardScript()
    {
    }

    public override Dictionary<string, object> GetTokens()
    {
        Dictionary<string, object> tokens = new Dictionary<string, object>();
        tokens.Add("%time%", time);
        return tokens;
    }
}

/// <summary>
/// Повторяем предыдущую карту без фазы
/// </summary>
public class ASNextCardNoPhase : BaseActionScript
{
    public override void ProcessScript(int ObjectId)
    {
    }

    public override void ProcessCardScript()
    {
        // Calls SetOneFreePhaseCard, whereas ASCardFreeNextOrder calls SetOneFreeCard for the
        // owner.
        SetOneFreePhaseCard(ownerPlayerId);
    }

    public override Dictionary<string, object> GetTokens()
    {
        return null;
    }
}
