/*
 * Tints a mesh through per-vertex colors on a DynamicMesh, scaling the material's _Color by an
 * intensity that can fade with height above the terrain. Start and each Update call Init, which
 * waits until BattleControllers is ready, writes terrain bounds and a platform flag into the
 * material, and fetches the DynamicMesh. LateUpdate then rewrites the colors only when the
 * intensity or color has changed.
 */
using UnityEngine;

public class IlluminatingObject : MonoBehaviour
{
    public float intencity = 1.0f;
    public Color illuminationColor = new Color(1.0f,1.0f,1.0f,1.0f);
    public float fadePerMeter;
    /// <summary>
    /// Starts below any clamped intensity, so the first LateUpdate always writes colors.
    /// </summary>
    private float cachedIntencity = -1.0f;

    private DynamicMesh dynamicMesh = null;
    private bool isInitialized = false;
    private Color? cachedColor = null;

    private void Start (){
        UpdateIlluminationColor();
        Init();
    }
    private void Update (){
        // In the editor the color is re-read from the material every frame, so material edits show
        // at once.
        if (Application.isEditor) {
            UpdateIlluminationColor();
        }
        Init();
    }
    private void LateUpdate()
    {
        // Clamping writes back into the public field, so values set outside 0..1 are corrected in
        // place.
        if (intencity < 0.0f) intencity = 0.0f;
        if (intencity > 1.0f) intencity = 1.0f;
        if (dynamicMesh != null){
           
            Transform t = transform;
            float baseInstensity = intencity;

            // Intensity drops linearly with height above the terrain, e.g. intensity 0.8, height 2
            // and fadePerMeter 0.1 give 0.6, while a height of 10 would give −0.2 and is clamped
            // to 0.
            if (fadePerMeter>0.0f){
                Vector3 wPos = t.position;
                Vector3 terPos = BattleControllers.GetTerrainController().SamplePointOnTerrain(wPos);
                float height = wPos.y-terPos.y;
            
                baseInstensity = intencity - height*fadePerMeter;
                if(baseInstensity<0.0f){
                    baseInstensity = 0.0f;
                }
            }
            if (cachedIntencity != baseInstensity  || cachedColor == null || cachedColor.Value != illuminationColor){
                Color[] cols = dynamicMesh.Colors;
                // A missing array, or one whose length no longer matches the vertex count, is
                // rebuilt; otherwise the existing entries are overwritten. Alpha is copied from
                // the color and is not scaled by intensity.
                if (cols == null || cols.Length!=dynamicMesh.VertexCount){
                    cols = new Color[dynamicMesh.VertexCount];
                    for (int i = 0;i<cols.Length;i++){
                        cols[i] = new Color(baseInstensity*illuminationColor.r, 
                                            baseInstensity*illuminationColor.g,
                                            baseInstensity*illuminationColor.b,
                                            illuminationColor.a);
                    }
                }else{
                    for (int i=0;i<cols.Length;i++){
                        cols[i].r = baseInstensity*illuminationColor.r;
                        cols[i].g = baseInstensity*illuminationColor.g;
                        cols[i].b = baseInstensity*illuminationColor.b;
                        cols[i].a = illuminationColor.a;
                    }
                }
                dynamicMesh.Colors = cols;
                cachedIntencity = baseInstensity;
                cachedColor = illuminationColor;
            }
        }
    }
    private void Init(){
        // isInitialized is set before the renderer check, so an object without a Renderer is not
        // retried every frame.
        if (!BattleControllers.IsInited() || isInitialized){
            return;
        }
        isInitialized = true;
        
        if (GetComponent<Renderer>() == null){
            return;
        }
        // Using sharedMaterial means the properties below reach every renderer sharing that
        // material; the instance material is only a fallback.
        Material renderMaterial = GetComponent<Renderer>().sharedMaterial;
        if (renderMaterial == null){
            renderMaterial = GetComponent<Renderer>().material;
        }

        Bounds terBounds = BattleControllers.GetTerrainController().GetExtendedTerrainBounds();
        // Packs the extended terrain bounds as (min x, min z, width along x, depth along z).
        Vector4 boundsVector = new Vector4(terBounds.min.x,
                                           terBounds.min.z, 
                                           terBounds.size.x,
                                           terBounds.size.z);
        renderMaterial.SetVector("_WorldBounds", boundsVector);
        
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            renderMaterial.SetFloat("_UseQuadrantCorrection", 0.0f);
        }
        else
        {
            renderMaterial.SetFloat("_UseQuadrantCorrection", 1.0f);
        }

        MeshFilter meshFilter = GetComponent<MeshFilter>();
        if (meshFilter != null){
            dynamicMesh = BattleControllers.GetDynamicMeshController().GetDynamicMesh(meshFilter.mesh);
        }
    }

    /// <summary>
    /// Overwrites illuminationColor with the material's _Color whenever the material has one, so a
    /// value set directly on the field is replaced.
    /// </summary>
    private void UpdateIlluminationColor(){
        MeshRenderer renderer = GetComponent<MeshRenderer>();
        Material material = renderer.sharedMaterial;
        if (material == null){
            material = renderer.material;
        }
        if (material == null){
            return;
        }
        if (material.HasProperty("_Color")){
            illuminationColor = material.GetColor("_Color");
        }
    }
}
