/*
 * Four visual effects built on the BaseAreaEffect and BaseObjectEffect lifecycle. Each override
 * calls its base method first and then switches the GameObject's renderers with
 * GameObjectUtils.SetVisibleRecursively. DoShow adds each effect's own media: sound and Animation
 * for the laser, ParticleSystem for the shock, TrailRenderer for the speed buff. Activation leaves
 * the hierarchy hidden for every effect except Shock, and deactivation hides it after the base
 * call.
 */
using UnityEngine;

public class LaserAttack : BaseAreaEffect
{
    public override void ActivateEffect(float startDelay, float duration, float radius)
    {
        base.ActivateEffect(startDelay, duration, radius);
        // SetVisible(true) is paired with a recursive hide of the hierarchy, so the renderers stay
        // off until DoShow(true) turns them on.
        SetVisible(true);
        GameObjectUtils.SetVisibleRecursively(gameObject, false);
    }

    public override void DeactivateEffect()
    {
        base.DeactivateEffect();
        // Renderers are hidden before SetVisible(false), the reverse of the order used on
        // activation.
        GameObjectUtils.SetVisibleRecursively(gameObject, false);
        SetVisible(false);
    }

    protected override void DoShow(bool show)
    {
        base.DoShow(show);
        if (show)
        {
            AudioController.Play("laser_attack", transform.position);
            // Needs an Animation component on this same GameObject, because GetComponent looks
            // nowhere else.
            GetComponent<Animation>().Play();
        }
        else
        {
            GetComponent<Animation>().Stop();
        }
        GameObjectUtils.SetVisibleRecursively(gameObject, show);
    }
}

public class Shielding : BaseObjectEffect
{
    public override void ActivateEffect(float startDelay, float duration, float radius)
    {
        base.ActivateEffect(startDelay, duration, radius);
        GameObjectUtils.SetVisibleRecursively(gameObject, false);
    }

    public override void DeactivateEffect()
    {
        base.DeactivateEffect();
        GameObjectUtils.SetVisibleRecursively(gameObject, false);
    }

    protected override void DoShow(bool show)
    {
        base.DoShow(show);
        GameObjectUtils.SetVisibleRecursively(gameObject, show);
    }
}

public class Shock : BaseObjectEffect
{
    public override void ActivateEffect(float startDelay, float duration, float radius)
    {
        base.ActivateEffect(startDelay, duration, radius);
        SetVisible(true);
        // Unlike the other effects, Shock makes its whole hierarchy visible as soon as it is
        // activated instead of waiting for DoShow(true).
        GameObjectUtils.SetVisibleRecursively(gameObject, true);
    }

    public override void DeactivateEffect()
    {
        base.DeactivateEffect();
        GameObjectUtils.SetVisibleRecursively(gameObject, false);
        SetVisible(false);
    }

    protected override void DoShow(bool show)
    {
        // Particles start or stop with show, so a ParticleSystem must sit on this same GameObject.
        base.DoShow(show);
        if (show)
            GetComponent<ParticleSystem>().Play();
        else
            GetComponent<ParticleSystem>().Stop();

        GameObjectUtils.SetVisibleRecursively(gameObject, show);
    }
}

public class SpeedBuff : BaseObjectEffect
{
    TrailRenderer Trails;
    protected override void Init()
    {
        // Trails is cached and switched off before the base initialisation, and DoShow
        // dereferences it, so Init must run before any DoShow call.
        Trails = GetComponent<TrailRenderer>();
        Trails.enabled = false;
       base.Init();
    }

    public override void ActivateEffect(float startDelay, float duration, float radius)
    {
        base.ActivateEffect(startDelay, duration, radius);
        GameObjectUtils.SetVisibleRecursively(gameObject, false);
    }

    public override void DeactivateEffect()
    {
         base.DeactivateEffect();
         GameObjectUtils.SetVisibleRecursively(gameObject, false);
    }

    protected override void DoShow(bool show)
    {
        base.DoShow(show);
        
        Trails.enabled = show;
        GameObjectUtils.SetVisibleRecursively(gameObject, show);
    }
}
