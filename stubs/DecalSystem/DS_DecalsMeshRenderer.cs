// Stand-in for a third-party Unity decal system (the component that renders a decal mesh): own code, written from how the game calls it.
using UnityEngine;

/// <summary>Marks a GameObject that renders decals; the game only finds these and adds components.</summary>
public class DS_DecalsMeshRenderer : MonoBehaviour
{
}
