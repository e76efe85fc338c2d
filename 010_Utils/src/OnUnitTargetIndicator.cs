/*
 * Plays a colored target marker animation on a DynamicMesh, either once or looping. Init caches
 * the mesh, fills its vertex colors and starts hidden. ActivateIndicator turns the marker and its
 * parent on and plays the animation. Update keeps alpha in step with transparency and deactivates
 * or replays the marker when the animation ends.
 */
using UnityEngine;

public class OnUnitTargetIndicator : MonoBehaviour
{
    private DynamicMesh cachedMesh = null;
    private bool looped = false;

    public float transparency = 1.0f;

    /// <summary>
    /// Runs only while the object is active; a finished non-looping animation switches the marker
    /// off.
    /// </summary>
    private void Update(){
        if (GameObjectUtils.IsVisible(gameObject)){
            UpdateColors();
            if (!GetComponent<Animation>().isPlaying){
                if (looped){
                    GetComponent<Animation>().Play();
                }else{
                    DeactivateIndicator();
                }
            }
        }
    }
    /// <summary>
    /// CacheComponents must run before CreateColors, which writes to cachedMesh.
    /// </summary>
    public void Init(bool loop = false, byte r = 255, byte g = 255, byte b = 255){
        CacheComponents();
        CreateColors(r, g, b);
        looped = loop;
        DeactivateIndicator();
    }
    private void CacheComponents (){
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        cachedMesh = BattleControllers.GetDynamicMeshController().GetDynamicMesh(meshFilter.mesh);
    }
    private void CreateColors(byte r, byte g, byte b){
        Color32[] cols = new Color32[cachedMesh.VertexCount];
        for (int i=0;i<cols.Length;i++){
            // Alpha is 255 × transparency, truncated, e.g. 0.5 gives 127.
            cols[i] = new Color32(r, g, b, (byte)(255.0f * transparency));
        }
        cachedMesh.Colors32 = cols;
    }
    private void UpdateColors (){
        Color32[] cols = cachedMesh.Colors32;
        for (int i=0;i<cols.Length;i++){
            cols[i].a = (byte)(255.0f * transparency);
        }
        cachedMesh.Colors32 = cols;
    }
    /// <summary>
    /// The parent is activated first because this object is only active in the hierarchy when its
    /// parent is.
    /// </summary>
    public void ActivateIndicator(){
        if (!gameObject.activeSelf){
            gameObject.transform.parent.gameObject.SetActive(true);
            gameObject.SetActive(true);
        }
        if (!GetComponent<Animation>().isPlaying){
            GameObjectUtils.SetVisibleRecursively(gameObject, true);
            GetComponent<Animation>().Play();
        }
    }
    /// <summary>
    /// Also deactivates the parent object, which hides anything else under it.
    /// </summary>
    public void DeactivateIndicator(){
        GetComponent<Animation>().Stop();
        GameObjectUtils.SetVisibleRecursively(gameObject, false);
        gameObject.transform.parent.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
