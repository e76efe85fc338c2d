/*
 * Shows a unit's relative health as a step of an atlas animation, updated through the unit's
 * health observer and hidden until Visible is set.
 */
using UnityEngine;

public class OnUnitHealthIndicator : MonoBehaviour {

    /// <summary>
    /// Usable only after InitWithUnit, which assigns renderer.
    /// </summary>
    public bool Visible{
        get{
            return renderer.enabled;
        }
        set{
            renderer.enabled = value;
        }
    } 

    private IndicatorBillboard billboard = null;
    private MeshRenderer renderer = null;
    private AtlasStepAnimation animation = null;
    /// <summary>
    /// The first health update runs before renderer is fetched; it only touches the animation.
    /// </summary>
    public void InitWithUnit(ObvoNexGameObject unit){
        InitAnimation();
        unit.HealthChangedObserver.Subscribe(OnUnitHealthChanged);
        OnUnitHealthChanged(unit);
        renderer = GetComponent<MeshRenderer>();
        renderer.enabled = false;
    }
    private void OnUnitHealthChanged(ObvoNexGameObject unit){
        float health = unit.RelativeHealth;
        UpdateAnimation(health);
    }
	private void InitAnimation(){
        animation = GetComponent<AtlasStepAnimation>();
        UpdateAnimation(1.0f);
    }
    /// <summary>
    /// The step is the health fraction times the step count, truncated, e.g. 0.55 with Length 10
    /// gives 5.
    /// </summary>
    private void UpdateAnimation(float relativeHealth){
        float framesFloat = relativeHealth * animation.Length;
        int step = (int)framesFloat;
        animation.SetStep(step);
    }
}
