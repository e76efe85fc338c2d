/*
 * Serializable holder for a snap step, a texture clear color and map tile prefab prefixes.
 */
using System;
using UnityEngine;

[Serializable]
public class GameWorldEditorContainer
{
  public Vector3 SnapStep;
  
  public Color32 ClearColorForTexture;
  
  public string[] MapTilePrefabsPrefixes;
}
