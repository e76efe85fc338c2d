/*
 * Builds the movement task variants for the attack, hold, defend, bomber, HC and HA families. For
 * most kinds in the attack, hold and defend families there are two overloads. One builds a fresh
 * task from explicit arguments. The other builds the same kind with neutral values (zero points,
 * weapon index -1) and then calls Assign with a source task of the matching base type, so state
 * moves from one family's task into another's. Other tasks also call these methods, such as attack
 * idle pushing pursuits and attack move pushing berserk.
 */
using UnityEngine;

public class AITaskFactory
{
    // Attack movement tasks
    public static AITaskAttackIdle              AiTaskAttackIdle(Unit dgo)
    {
        return new AITaskAttackIdle(dgo);
    }
    //---------------------------------------------------------
    public static AITaskAttackIdle              AiTaskAttackIdle(Unit dgo, AITaskIdleBase srcTask)
    {
        // Construction comes first and Assign second, so anything Assign copies from srcTask
        // overrides what the constructor set.
        AITaskAttackIdle newTask = new AITaskAttackIdle(dgo);
        newTask.Assign(srcTask);
        return newTask;
    }
    //---------------------------------------------------------
    public static AITaskAttackMove              AiTaskAttackMove(Unit dgo, Vector3 destPoint)
    {
        return new AITaskAttackMove(dgo, destPoint);
    }
    //---------------------------------------------------------
    public static AITaskAttackMove              AiTaskAttackMove(Unit dgo, AITaskMoveBase srcTask)
    {
        // Goes through the explicit overload with a zero destination. AITaskAttackMove.Assign then
        // runs, and if the owner already holds a weapon-0 target, it marks the new task to push
        // berserk on its first FixedUpdate.
        AITaskAttackMove newTask = AiTaskAttackMove(dgo, Vector3.zero);
        newTask.Assign(srcTask);
        return newTask;
    }
    //---------------------------------------------------------
    public static AITaskAttackPursuit           AiTaskAttackPursuit(Unit dgo, int weaponIndex)
    {
        // Pushed by AITaskAttackIdle when a target is acquired without intent targeting. The
        // constructor reads dgo's simulation position as the start point, so dgo must be non-null.
        return new AITaskAttackPursuit(dgo, weaponIndex);
    }
    //---------------------------------------------------------
    public static AITaskAttackPursuit           AiTaskAttackPursuit(Unit dgo, AITaskPursuitBase srcTask)
    {
        // Weapon index -1 stays on the new task unless Assign replaces it; the start point is
        // still taken from dgo's current position.
        AITaskAttackPursuit newTask = AiTaskAttackPursuit(dgo, -1);
        newTask.Assign(srcTask);
        return newTask;
    }
    //---------------------------------------------------------
    public static AITaskAttackBerserk           AiTaskAttackBerserk(Unit dgo, int weaponIndex)
    {
        // Pushed by AITaskAttackMove on target acquisition; the berserk task derives from plain
        // attack pursuit.
        return new AITaskAttackBerserk(dgo, weaponIndex);
    }
    //---------------------------------------------------------
    public static AITaskAttackIntentPursuit     AiTaskAttackIntentPursuit(Unit dgo, int weaponIndex)
    {
        // Pushed by AITaskAttackIdle when the seeker reports intent targeting for weaponIndex.
        return new AITaskAttackIntentPursuit(dgo, weaponIndex);
    }
    //---------------------------------------------------------
    public static AITaskAttackIntentPursuit     AiTaskAttackIntentPursuit(Unit dgo, AITaskIntentPursuitBase srcTask)
    {
        // Same construct-then-Assign pattern, with weapon index -1 until Assign sets it.
        AITaskAttackIntentPursuit newTask = AiTaskAttackIntentPursuit(dgo, -1);
        newTask.Assign(srcTask);
        return newTask;
    }
    //---------------------------------------------------------
    public static AITaskAttackRetreat           AiTaskAttackRetreat(Unit dgo, Vector3 startPoint)
    {
        return new AITaskAttackRetreat(dgo);
    }
    //---------------------------------------------------------
    public static AITaskAttackRetreat           AiTaskAttackRetreat(Unit dgo, AITaskRetreatBase srcTask)
    {
        // The retreat constructor takes only the owner; everything else comes from srcTask through
        // Assign.
        AITaskAttackRetreat newTask = new AITaskAttackRetreat(dgo);
        newTask.Assign(srcTask);
        return newTask;
    }

    // Hold movement tasks
    public static AITaskHoldIdle                AiTaskHoldIdle(Unit sgo)
    {
        return new AITaskHoldIdle(sgo);
    }
    //---------------------------------------------------------
    public static AITaskHoldIdle                AiTaskHoldIdle(Unit dgo, AITaskIdleBase srcTask)
    {
        // Hold-mode counterpart of the idle conversion: construct, then Assign from srcTask.
        AITaskHoldIdle newTask = new AITaskHoldIdle(dgo);
        newTask.Assign(srcTask);
        return newTask;
    }
    //---------------------------------------------------------
    public static AITaskHoldMove                AiTaskHoldMove(Unit dgo, Vector3 destPoint)
    {
        return new AITaskHoldMove(dgo, destPoint);
    }
    //---------------------------------------------------------
    public static AITaskHoldMove                AiTaskHoldMove(Unit dgo, AITaskMoveBase srcTask)
    {
        // Zero destination, then Assign from srcTask, as in the attack and defend move
        // conversions.
        AITaskHoldMove newTask = AiTaskHoldMove(dgo, Vector3.zero);
        newTask.Assign(srcTask);
        return newTask;
    }
    //---------------------------------------------------------
    public static AITaskHoldPursuit             AiTaskHoldPursuit(Unit dgo, Vector3 startPoint, int weaponIndex)
    {
        // Hold pursuit receives its start point explicitly, unlike attack pursuit, which reads it
        // from the owner.
        return new AITaskHoldPursuit(dgo, startPoint, weaponIndex);
    }
    //---------------------------------------------------------
    public static AITaskHoldPursuit             AiTaskHoldPursuit(Unit dgo, AITaskPursuitBase srcTask)
    {
        // The zero start point and weapon index -1 remain only if Assign does not replace them.
        AITaskHoldPursuit newTask = AiTaskHoldPursuit(dgo, Vector3.zero, -1);
        newTask.Assign(srcTask);
        return newTask;
    }
    //---------------------------------------------------------
    public static AITaskHoldIntentPursuit       AiTaskHoldIntentPursuit(Unit dgo, Vector3 startPoint, int weaponIndex)
    {
        return new AITaskHoldIntentPursuit(dgo, weaponIndex);
    }
    //---------------------------------------------------------
    public static AITaskHoldIntentPursuit       AiTaskHoldIntentPursuit(Unit dgo, AITaskIntentPursuitBase srcTask)
    {
        // Hold intent pursuit is built from the owner and a weapon index alone; -1 stays until
        // Assign runs.
        AITaskHoldIntentPursuit newTask = new AITaskHoldIntentPursuit(dgo, -1);
        newTask.Assign(srcTask);
        return newTask;
    }
    //---------------------------------------------------------
    public static AITaskHoldRetreat             AiTaskHoldRetreat(Unit dgo, Vector3 startPoint)
    {
        return new AITaskHoldRetreat(dgo);
    }
    //---------------------------------------------------------
    public static AITaskHoldRetreat             AiTaskHoldRetreat(Unit dgo, AITaskRetreatBase srcTask)
    {
        // Owner-only constructor followed by Assign from srcTask.
        AITaskHoldRetreat newTask = new AITaskHoldRetreat(dgo);
        newTask.Assign(srcTask);
        return newTask;
    }

    // Defend movement tasks
    public static AITaskDefendIdle              AiTaskDefendIdle(Unit dgo)
    {
        // Defend idle ignores acquired targets, so no pursuit is started from it.
        return new AITaskDefendIdle(dgo);
    }
    //---------------------------------------------------------
    public static AITaskDefendIdle              AiTaskDefendIdle(Unit dgo, AITaskIdleBase srcTask)
    {
        // Converts any idle task into defend idle; after Assign, target handling is the defend
        // variant's.
        AITaskDefendIdle newTask = new AITaskDefendIdle(dgo);
        newTask.Assign(srcTask);
        return newTask;
    }
    //---------------------------------------------------------
    public static AITaskDefendMove              AiTaskDefendMove(Unit dgo, Vector3 destPoint)
    {
        // Defend move keeps driving to destPoint even when targets are acquired.
        return new AITaskDefendMove(dgo, destPoint);
    }
    //---------------------------------------------------------
    public static AITaskDefendMove              AiTaskDefendMove(Unit dgo, AITaskMoveBase srcTask)
    {
        AITaskDefendMove newTask = AiTaskDefendMove(dgo, Vector3.zero);
        newTask.Assign(srcTask);
        return newTask;
    }
    //---------------------------------------------------------
    public static AITaskDefendPursuit           AiTaskDefendPursuit(Unit dgo, Vector3 startPoint, int weaponIndex)
    {
        // startPoint is where AITaskDefendPursuit walks the owner back to before it pops itself.
        return new AITaskDefendPursuit(dgo, startPoint, weaponIndex);
    }
    //---------------------------------------------------------
    public static AITaskDefendPursuit           AiTaskDefendPursuit(Unit dgo, AITaskPursuitBase srcTask)
    {
        // The return walk in AITaskDefendPursuit targets whatever startPoint remains after Assign;
        // if Assign leaves it untouched, that is the origin.
        AITaskDefendPursuit newTask = AiTaskDefendPursuit(dgo, Vector3.zero, -1);
        newTask.Assign(srcTask);
        return newTask;
    }
    //---------------------------------------------------------
    public static AITaskDefendIntentPursuit     AiTaskDefendIntentPursuit(Unit dgo, Vector3 startPoint, int weaponIndex)
    {
        return new AITaskDefendIntentPursuit(dgo, weaponIndex);
    }
    //---------------------------------------------------------
    public static AITaskDefendIntentPursuit     AiTaskDefendIntentPursuit(Unit dgo, AITaskIntentPursuitBase srcTask)
    {
        // Constructed with weapon index -1, then filled from srcTask.
        AITaskDefendIntentPursuit newTask = new AITaskDefendIntentPursuit(dgo, -1);
        newTask.Assign(srcTask);
        return newTask;
    }
    //---------------------------------------------------------
    public static AITaskDefendRetreat           AiTaskDefendRetreat(Unit dgo, Vector3 startPoint)
    {
        // The defend retreat keeps startPoint through its base constructor.
        return new AITaskDefendRetreat(dgo, startPoint);
    }
    //---------------------------------------------------------
    public static AITaskDefendRetreat           AiTaskDefendRetreat(Unit dgo, AITaskRetreatBase srcTask)
    {
        // Goes through the explicit overload with a zero start point before Assign.
        AITaskDefendRetreat newTask = AiTaskDefendRetreat(dgo, Vector3.zero);
        newTask.Assign(srcTask);
        return newTask;
    }

    // Bomber movement tasks
    public static AITaskBomberIdle              AiTaskBomberIdle(Unit dgo)
    {
        // The bomber family offers only fresh construction, with no conversion overloads.
        return new AITaskBomberIdle(dgo);
    }
    //---------------------------------------------------------
    public static AITaskBomberAttack            AiTaskBomberAttack(Unit dgo, Vector3 destPoint)
    {
        // destPoint is the ground point the bomber flies at; AITaskBomberAttack extends it once
        // when the owner comes within fire range.
        return new AITaskBomberAttack(dgo, destPoint);
    }

    // HC ai tasks
    public static AITaskIdle                    AiTaskIdle(ObvoNexGameObject sgo)
    {
        // HC tasks take any ObvoNexGameObject, not only a Unit.
        return new AITaskIdle(sgo);
    }
    //---------------------------------------------------------
    public static AITaskIdle                    AiTaskIdle(ObvoNexGameObject sgo, AITaskIdleBase srcTask)
    {
        // Converts any idle task into an HC idle task: construct, then Assign.
        AITaskIdle newTask = new AITaskIdle(sgo);
        newTask.Assign(srcTask);
        return newTask;
    }
    //---------------------------------------------------------
    public static AITaskDoNothingTask           AiTaskDoNothingTask(ObvoNexGameObject sgo)
    {
        // Produces a task that pops itself on its first fixed tick, for any ObvoNexGameObject
        // owner.
        return new AITaskDoNothingTask(sgo);
    }
    //---------------------------------------------------------
    public static AITaskDoNothingTask           AiTaskDoNothingTask(ObvoNexGameObject sgo, AITaskBase srcTask)
    {
        // We are not assigning anything from original idle task, but supplying it for design
        // consistence.
        return new AITaskDoNothingTask(sgo);
    }

    //HA ai tasks
    public static AITaskFighterIdle             AiTaskFighterIdle(Unit dgo)
    {
        // HA fighter tasks take only the owner and have no conversion overloads.
        return new AITaskFighterIdle(dgo);
    }
    //---------------------------------------------------------
    public static AITaskFighterAttack           AiTaskFighterAttack(Unit dgo)
    {
        return new AITaskFighterAttack(dgo);
    }
}//AITaskFactory
