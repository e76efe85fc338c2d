/*
 * Decoration that takes damage and shows one of several graphics stages chosen by its health. Its
 * id is fixed at -1, it is left out of the checksum, and the stage is recomputed after init and
 * after each TakeDamage.
 */
using UnityEngine;

public class HCDestroyableDecoration : ObvoNexGameObject
{
    [System.Serializable]
    public class DestroyableStages
    {
        public float BoundaryValue;

        public GameObject StateGfx;
    }

    public float StartHealth;

    public DestroyableStages[] destroyableStages;

    protected override void InitId()
    {
        id = -1;
    }

    protected override void CommonInit()
    {
        base.CommonInit();

        IncludeInCheckSum = false;
        MaxHealth = StartHealth;
        health = MaxHealth;
        ActualizeVisibleDamageState();
    }

    public override void TakeDamage(float damage, ObvoNexGameObject source, string cardID = null)
    {
        base.TakeDamage(damage, source, cardID);
        ActualizeVisibleDamageState();
    }
    
    void ActualizeVisibleDamageState()
    {
        GameObject desiredState = null;
        float boundary = 0;
        foreach(DestroyableStages stage in destroyableStages)
        {
            GameObjectUtils.SetVisibleRecursively(stage.StateGfx, false, null);
            // Chooses the largest boundary that is not above health: with boundaries 100, 50 and 0
            // and health 60, the 50 stage shows. Negative boundaries are never chosen, and if
            // health is below every boundary, all stages stay hidden.
            if(health >= stage.BoundaryValue && stage.BoundaryValue >= boundary)
            {
                boundary = stage.BoundaryValue;
                desiredState = stage.StateGfx;
            }
        }

        if(desiredState != null)
        {
            GameObjectUtils.SetVisibleRecursively(desiredState, true, null);
        }
    }

    public override bool IsDecoration()
    {
        return true;
    }
}
