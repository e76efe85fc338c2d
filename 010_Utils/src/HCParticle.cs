/*
 * Holds the state of one pooled particle and rebuilds its mesh vertices from a shared vertex
 * array, scaled and rotated about the local Z axis. Modifier components fill the lifetime, scale
 * and rotation fields when the particle is born, and update them each frame. SetScale and
 * SetRotate only mark the transform dirty. CalculateTransform is called by the owning system once
 * per frame for each live particle, and applies a change once per dirty flag. needRelease is the
 * flag the system reads to return the particle to its pool.
 */
using UnityEngine;

public class HCParticle : MonoBehaviour
{
    [HideInInspector]
    public Transform					myTransform;

    [HideInInspector]
    public Matrix4x4					startedMatrix;

    private HCParticleSystem			myParticleSystem;

    private Vector3[]					sharedVertices;

    private DynamicMesh					myMesh;

    public float						lifeTime;

    public float						lifeTimeLimit;

    /// <summary>
    /// Fraction of lifeTimeLimit that has elapsed, written by the lifetime modifier and read by the
    /// scale, rotate and atlas animation code; it reaches 1 or more on the frame the particle
    /// expires.
    /// </summary>
    public float						lifeTimeNormalValue;
	
    public Vector3						targetVelocity;

    public Vector3						currentVelocity;

    public float						acceleration;

    public float						scaleFromTime;

    public float						scaleToTime;

    public float						scaleFromValue;

    public float						scaleToValue;

    public float						rotateFromTime;

    public float						rotateToTime;

    public float						rotateFromAngle;

    public float						rotateToAngle;

    private float						myScale;

    private float						myRotate;

    /// <summary>
    /// Set by SetScale and SetRotate and cleared by CalculateTransform, so several setter calls in
    /// one frame cost a single vertex rebuild.
    /// </summary>
    private bool						needCalculateTransform;

    public bool							needRelease;

    // Use this for initialization
    void Start()
    {
        myTransform = gameObject.transform;

        myScale = 1.0f;
        myRotate = 0.0f;
        needCalculateTransform = true;
    }

    public void SetScale(float newScale)
    {
        myScale = newScale;
        needCalculateTransform = true;
    }

    public void SetRotate(float angleDeg)
    {
        // Stored in radians because CalculateTransform passes it straight to Mathf.Cos and
        // Mathf.Sin.
        myRotate = angleDeg * Mathf.Deg2Rad;
        needCalculateTransform = true;
    }

    public void CalculateTransform()
    {
        if (needCalculateTransform)
        {
            if (sharedVertices != null)
            {
                if (myMesh == null)
                {
                    MeshFilter tempMeshFilter = gameObject.GetComponentInChildren<MeshFilter>();
                    if (tempMeshFilter != null)
                    {
                        myMesh = BattleControllers.GetDynamicMeshController().GetDynamicMesh(tempMeshFilter.mesh);
                    }
                }

                // Vertices are copied index by index, so they are only rewritten when the dynamic
                // mesh has exactly as many vertices as the shared array.
                if (myMesh.VertexCount == sharedVertices.Length)
                {
                    Vector3[] newVertices = myMesh.Vertices;
                    for (int i = 0; i < sharedVertices.Length; i++)
                    {
                        // Each vertex is scaled first and then rotated in the XY plane, while z
                        // only gets the scale; for example, shared vertex (1, 0, 0) with scale 2
                        // and 90 degrees becomes (0, 2, 0).
                        newVertices[i] = sharedVertices[i] * myScale;
                        float oldX = newVertices[i].x;
                        float oldY = newVertices[i].y;
                        newVertices[i].x = oldX * Mathf.Cos(myRotate) - oldY * Mathf.Sin(myRotate);
                        newVertices[i].y = oldY * Mathf.Cos(myRotate) + oldX * Mathf.Sin(myRotate);
                    }
                    myMesh.Vertices = newVertices;
                }
                else
                {
                    DebugExtension.LogError("WUT???");
                }
            }
            // The flag is cleared even when no shared vertices are set, so such a particle does no
            // work here until the next setter call.
            needCalculateTransform = false;
        }
    }

    public void SetSharedVertices(Vector3[] _sharedVertices)
    {
        sharedVertices = _sharedVertices;
    }

    public void SetParticleSystem(HCParticleSystem _particleSystem)
    {
        myParticleSystem = _particleSystem;
    }

    public void SetParam(Material _material)
    {
        GameObjectUtils.SetSharedMaterialRecursively(gameObject, _material);
    }

    public void Init()
    {
        // Clears the release flag so that a particle reused from the pool is not released again on
        // its first update.
        needRelease = false;
    }

    public void DeInit()
    {
    }
}
