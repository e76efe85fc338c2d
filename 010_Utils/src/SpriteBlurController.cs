/*
 * Drives blur shader parameters on this object's Image or SpriteRenderer. Start gives the
 * component its own copy of the material, writes the sprite texture's size into it, and reads the
 * starting blur radius and rotation into the public fields. LateUpdate then writes a field back to
 * the material only when it differs from the last value written.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteBlurController : MonoBehaviour
{
  public float blurRadius = 0.0f;
  public float blurDirection = 0.0f;
    
  float m_prevBlurRadius = 0.0f;
  float m_prevBlurDirection = 0.0f;
        
  Material material = null;
  
  // Use this for initialization
  void Start () {
  
    Texture texture = null;
    Image uiImage = gameObject.GetComponent<Image>();
    if (uiImage != null)
    {
      // The copy keeps the SetFloat calls below from changing other objects that share the
      // original material.
      uiImage.material = Instantiate(uiImage.material) as Material;
      material = uiImage.material;
      texture = uiImage.sprite.texture;
    }
    else
    {
      SpriteRenderer spriteRenderer;
      if ((spriteRenderer = gameObject.GetComponent<SpriteRenderer>()) != null)
      {
        spriteRenderer.material = Instantiate(spriteRenderer.material) as Material;
        material = spriteRenderer.material;
        texture = spriteRenderer.sprite.texture;
      }
    }
    
    // Without both size properties the defaults are not read, so blurRadius and blurDirection keep
    // their inspector values.
    if ((material != null) && material.HasProperty("_TextureWidth") && material.HasProperty("_TextureHeight"))
    {
      //set correct texture size
      material.SetFloat("_TextureWidth", (float)texture.width);
      material.SetFloat("_TextureHeight", (float)texture.height);
      
      //get default values
      blurRadius = m_prevBlurRadius = material.GetFloat("_BlurRadius");
      blurDirection = m_prevBlurDirection = material.GetFloat("_Rotation");
    }
  }
  
  void LateUpdate ()
  {
    if (material == null)
    {
      return;
    }
    
    //blur radius
    if (blurRadius != m_prevBlurRadius)
    {
      material.SetFloat("_BlurRadius", blurRadius);
      m_prevBlurRadius = blurRadius;
    }
    
    //blur direction
    if (blurDirection != m_prevBlurDirection)
    {
      material.SetFloat("_Rotation", blurDirection);
      m_prevBlurDirection = blurDirection;
    }
    
  }
}
