/*
 * Base for help pages; the sprite load and unload hooks do nothing unless a subclass overrides
 * them.
 */
using UnityEngine;

public class BaseHelpPageDescriptor : MonoBehaviour
{
    public virtual void LoadSprite() { }
    public virtual void UnloadSprite() { }
}
