/*
 * Shows a circular area marker whose solid texture and rotating slashed overlay follow a friend or
 * enemy zone type. OnEnable records the renderer's world width once. SetAreaRadius scales the
 * object against that width, SetZoneType swaps the texture and the visible overlay, and Update
 * spins whichever overlay matches the current zone type.
 */
using UnityEngine;

public class AreaIndicatorController : MonoBehaviour
{
    [SerializeField]
    private Transform blueSlashedObject = null;

    [SerializeField]
    private Transform redSlashesObject = null;

    [SerializeField]
    private float rotationSpeed = 0.0f;

    [SerializeField]
    private Texture blueSolid = null;

    [SerializeField]
    private Texture blueSlashed = null;

    [SerializeField]
    private Texture redSolid = null;

    [SerializeField]
    private Texture redSlased = null;

    private bool wasInitialized = false;

    private float initialSize;

    private Material material;

    private CardDescription.ZoneType currentZoneType;

    private float initialDegreesPerTile;
    private float initialGridDencity;
    private float initialBorderRingInnerRadius = 0.0f;
    private float initialGridInnerRadius = 0.0f;
    private float initialRingsOverlap = 0.0f;

    private Vector3 storedScale = new Vector3(1.0f, 1.0f, 1.0f);

    public bool automaticCorrection = false;

    /// <summary>
    /// Runs its body only on the first enable, so initialSize keeps the world-space width of the
    /// bounds, including any scale the object had at that moment; later re-enables do not measure
    /// again.
    /// </summary>
    private void OnEnable()
    {
        if (!wasInitialized)
        {
            MeshRenderer renderer = this.GetComponent<MeshRenderer>();
            initialSize = renderer.bounds.size.x;
            wasInitialized = true;
        }
    }

    /// <summary>
    /// Rotation is about the overlay's local Y axis at rotationSpeed degrees per second; a zone
    /// type other than Friend or Enemy spins nothing.
    /// </summary>
    private void Update()
    {
        if (currentZoneType == CardDescription.ZoneType.Friend)
        {
            blueSlashedObject.Rotate(0, rotationSpeed * Time.deltaTime, 0);
        }
        else if (currentZoneType == CardDescription.ZoneType.Enemy)
        {
            redSlashesObject.Rotate(0, rotationSpeed * Time.deltaTime, 0);
        }
    }

    /// <summary>
    /// Turns a radius into a uniform scale relative to the width measured at first enable, e.g.
    /// radius 5 with initialSize 4 gives (5 × 2) / 4 = 2.5; OnEnable must have run first or the
    /// divisor is zero.
    /// </summary>
    public void SetAreaRadius(float newRadius)
    {
        float scale = newRadius * 2.0f;
        float s = scale / initialSize;
        storedScale = new Vector3(s, s, s);

        transform.localScale = storedScale;
    }

    /// <summary>
    /// Repeated calls with the same type return early, so textures and overlays are only touched
    /// when the type changes.
    /// </summary>
    public void SetZoneType(CardDescription.ZoneType type)
    {
        if (currentZoneType == type)
        {
            return;
        }

        currentZoneType = type;
        if (type == CardDescription.ZoneType.Friend)
        {
            blueSlashedObject.gameObject.SetActive(true);
            redSlashesObject.gameObject.SetActive(false);
            // Reading renderer.material gives this renderer its own material instance, so the
            // texture swap does not reach other objects that share the material.
            MeshRenderer renderer = GetComponent<MeshRenderer>();
            renderer.material.mainTexture = blueSolid;
        }
        else if (type == CardDescription.ZoneType.Enemy)
        {
            blueSlashedObject.gameObject.SetActive(false);
            redSlashesObject.gameObject.SetActive(true);
            MeshRenderer renderer = GetComponent<MeshRenderer>();
            renderer.material.mainTexture = redSolid;
        }
    }
}
