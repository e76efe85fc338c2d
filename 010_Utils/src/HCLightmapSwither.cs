/*
 * In fast mode, clears the lightmap of this object's MeshRenderers and those of its active
 * children once at Start; an index of -1 means no lightmap.
 */
using UnityEngine;
public class HCLightmapSwither : MonoBehaviour
{
    void Start(){
        if (GameWorld.IsFastMode){
            MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
            if (renderers!=null){
                foreach (MeshRenderer r in renderers){
                    r.lightmapIndex = -1;
                }
            }
        }
    }
}
