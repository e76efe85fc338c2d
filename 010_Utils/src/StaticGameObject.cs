/*
 * Serves as an abstract base for placed objects with an owner. Each instance takes its id from a
 * shared counter. CommonInit creates an action container and SGO components, then calls
 * ApplyOwner, which ChangeOwner also calls after SetOwner. Visibility changes skip Unit
 * components, materials are applied with building ignore masks, and each health change passes the
 * lost share of health to the shader's damage value.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class StaticGameObject : ObvoNexGameObject
{
    public enum PlayerID
    {
        player1,
        player2,
        player3,
        player4,
        neutral_player,
        /// <summary>
        /// Comes last, so its value equals the number of entries before it.
        /// </summary>
        PIDCount
    }

    [HideInInspector]
    public bool FreedomMode;

    public BuildingType buildType;
    public PlayerID Player = PlayerID.neutral_player;

    // ==============================================================================

    protected SGOComponentsContainer SgoComponents { get { return components as SGOComponentsContainer; } set { components = value; } }

    // ==============================================================================

    protected override void InitId()
    {
        // Post-increment: this object takes the current counter value, and the next object gets
        // one more.
        id = lastCreatedId++;
    }

    #region Components and setup
    protected override void CommonInit()
    {
        base.CommonInit();

        ExternalActions = new ActionContainer();
        SgoComponents = new SGOComponentsContainer(this);

        // Runs after the components exist, so overrides can use them.
        ApplyOwner();
    }

    public virtual bool IsSharedOwnership() { return false; }

    public void ChangeOwner(Player new_owner)
    {
        // Order matters: the new owner must be set before ApplyOwner reacts to it.
        SetOwner(new_owner);
        ApplyOwner();
    }

    public virtual void ApplyOwner()
    {
        
    }

    public override void SetVisible(bool visible)
    {
        base.SetVisible(visible);

        // The filter skips Unit components, so units under this object keep their own visibility.
        SgoComponents.own.SetVisibleRecursively(visible, new GameObjectUtils.GameObjectsByComponentFilter(typeof(Unit), true));                    // not Unit components 
    }

    public override void SetModelMaterial(Material material)
    {
        base.SetModelMaterial(material);
        gameObject.SetSharedMaterialRecursively(material, null, new GameObjectUtils.MaterialsByNameFilter(ApplicationSettings.BuildingMaterialsIgnoreMasks));
    }
    #endregion

    #region Properties
    protected override void OnChangeHealth()
    {
        base.OnChangeHealth();

        // Recomputed on every health change so the damage shown follows health.
        var coefficient = 1 - health / maxHealth;
        SetDamageVisibleProgress(coefficient);
    }

    /// <param name="normalDamage">
    /// if healthpoints = totalHealth: damage = 0; 
    /// if healthpoints = 0: damage = 1;
    /// </param>
    public void SetDamageVisibleProgress(float normalDamage)
    {
        // Does nothing while no material is assigned.
        if (myMaterial != null)
            myMaterial.SetFloat("_DamageValue", normalDamage);
    }

    #endregion

    /// <summary>
    /// Newed units handle from spawner.
    /// </summary>
    public virtual void BornUnit(List<Unit> units)
    {
        // Plays the unit-born audio event only when an audio controller is present.
        if (AC != null)
            AC.TriggerEvent(AudioEvent.EventBornUnit);
    }
}
