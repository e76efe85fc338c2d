/*
 * Displays a flat square marking how far a control point can build, visible only while that point
 * is active, visible, selected and owned by the local player. Init stores the point through a weak
 * reference and builds the quad mesh from its BuildMaxDistance. LateUpdate, OnEnable and OnDisable
 * then re-evaluate visibility, and none of them acts until Init has run.
 */
using UnityEngine;

public class BuildingAreaIndicator : MonoBehaviour
{
    /// <summary>
    /// Weak so this indicator does not keep the control point from being collected; ParentPoint
    /// returns null once it is gone.
    /// </summary>
    private System.WeakReference parentPointRef = null;
    
    private Mesh mesh = null;
    /// <summary>
    /// Throws if read before Init, since parentPointRef is still null; callers check IsInitialized
    /// first.
    /// </summary>
    public ControlPointObject ParentPoint{
        get{
            return parentPointRef.Target as ControlPointObject;
        }
    }
    public bool IsInitialized{
        get{
            return (this.parentPointRef != null);
        }
    }
    public void Init (ControlPointObject parentPoint)
    {
        parentPointRef = new System.WeakReference(parentPoint);
        CreateMesh();
    }
    /// <summary>
    /// Builds a quad in the local XZ plane spanning plus and minus BuildMaxDistance, read once
    /// here, so a distance of 10 gives corners at (±10, 0, ±10) with UVs covering the whole
    /// texture; later changes to the distance are not picked up.
    /// </summary>
    private void CreateMesh (){
        mesh = new Mesh ();
        ControlPointObject p = ParentPoint;
        mesh.vertices = new Vector3[] { new Vector3 (-p.BuildMaxDistance, 0.0f, -p.BuildMaxDistance), 
                                        new Vector3 (-p.BuildMaxDistance, 0.0f, p.BuildMaxDistance),
                                        new Vector3 (p.BuildMaxDistance, 0.0f, -p.BuildMaxDistance),
                                        new Vector3 (p.BuildMaxDistance, 0.0f, p.BuildMaxDistance) };
        mesh.triangles = new int[] { 0, 1, 3, 0, 2, 3 };
        mesh.uv = new Vector2[] { new Vector2 (0.0f, 0.0f), new Vector2 (0.0f, 1.0f), new Vector2 (1.0f, 0.0f), new Vector2 (1.0f, 1.0f) };
        MeshFilter meshFilter = GetComponent<MeshFilter> ();
        meshFilter.mesh = mesh;
    }
    /// <summary>
    /// Show and hide test exactly opposite conditions, so each frame exactly one of them applies
    /// and visibility follows the parent's current state.
    /// </summary>
    private void LateUpdate (){
        if (IsInitialized){
            TryToShow();
            TryToHide();
        }
    }
    private void TryToShow(){
        ControlPointObject parent = ParentPoint;
        int localPlayerId = BattleControllers.GetPlayersController().GetLocalPlayer().GetId();
        if (parent != null &&
            parent.gameObject.activeSelf &&
            parent.IsVisible() &&
            localPlayerId == parent.GetOwner().GetId() &&
            parent.IsGOSelected()){
                GameObjectUtils.SetVisibleRecursively(gameObject, true);
        }
    }
    private void TryToHide(){
        ControlPointObject parent = ParentPoint;
        int localPlayerId = BattleControllers.GetPlayersController().GetLocalPlayer().GetId();
        // A missing parent hides the indicator before any of its members are read, because the
        // conditions short-circuit.
        if (parent == null ||
            !parent.gameObject.activeSelf ||
            !parent.IsVisible() ||
            localPlayerId != parent.GetOwner().GetId() ||
            !parent.IsGOSelected()){
                GameObjectUtils.SetVisibleRecursively(gameObject, false);
        }
    }
    private void OnEnable (){
        if (IsInitialized){
            TryToShow();
        }
    }
    private void OnDisable (){
        if (IsInitialized){
            TryToHide();
        }
    }
}
