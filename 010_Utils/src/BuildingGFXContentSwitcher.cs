/*
 * Switches a building between visual variants according to its normalized health. Init sorts the
 * configured health thresholds and pads the list so it spans 0 to 1. It then resolves each entry
 * to a child object by name and hides it. SetHealth shows the variant for the matching health
 * interval and points the building component container's gfx, transform and animation at it.
 * SetVisible hides or reshows the current variant; Init must have run with a non-empty set before
 * SetHealth or SetVisible(true) is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BuildingGFXContentSwitcher : MonoBehaviour{

    /// <summary>
    /// Inspector entry: a health threshold and the name of the child object to show from that
    /// threshold.
    /// </summary>
    [System.Serializable]
    public class HCGFXSet
    {
        public float health;
        public HCString gfxSet;
    }

    bool buildMode = false;

    BuildingComponentContainer buildingComponentContainer;

    GameObject actualGFX = null;
    bool visible;
    public HCGFXSet[] myGFXSet;

    struct HSGHXSetPrepared
    {
        public float health;
        public GameObject actualObject;
    }
    /// <summary>
    /// Sorted thresholds paired with their resolved child objects; built by Init.
    /// </summary>
    HSGHXSetPrepared[] myGFXSetPrepared;

    public void Init(BuildingComponentContainer _buildingComponentContainer)
    {
        buildingComponentContainer = _buildingComponentContainer;

        if (myGFXSet.Length > 0 && buildingComponentContainer != null)
        {
            //сортируем и проверяем крайние значения
            List<BuildingGFXContentSwitcher.HCGFXSet> a = new List<BuildingGFXContentSwitcher.HCGFXSet>(myGFXSet);
            a = a.OrderBy(x => x.health).ToList();

            BuildingGFXContentSwitcher.HCGFXSet copyMin = null;
            BuildingGFXContentSwitcher.HCGFXSet copyMax = null;

            // Missing end points are filled by copying the nearest variant: thresholds 0.2 and 0.8
            // become 0, 0.2, 0.8 and 1, with the 0 entry reusing the 0.2 object and the 1 entry
            // reusing the 0.8 object.
            if (a[0].health != 0.0f)
            {
                copyMin = new HCGFXSet();
                copyMin.gfxSet = a[0].gfxSet;
                copyMin.health = 0.0f;
            }

            if (a[a.Count - 1].health != 1.0f)
            {
                copyMax = new HCGFXSet();
                copyMax.gfxSet = a[a.Count - 1].gfxSet;
                copyMax.health = 1.0f;
            }

            if (copyMin != null)
            {
                a.Add(copyMin);
            }

            if (copyMax != null)
            {
                a.Add(copyMax);
            }

            // Sorting again moves the added copies to both ends.
            a = a.OrderBy(x => x.health).ToList();

            myGFXSetPrepared = new HSGHXSetPrepared[a.Count];

            for (int i = 0, e = a.Count; i < e; i++)
            {
                myGFXSetPrepared[i] = new HSGHXSetPrepared();

                myGFXSetPrepared[i].health = a[i].health;
                // Lookup is by name under the container's own object, and each resolved variant
                // starts hidden.
                myGFXSetPrepared[i].actualObject = GameObjectUtils.FindInChildren(buildingComponentContainer.own, a[i].gfxSet.ToString());

                GameObjectUtils.SetVisibleRecursively(myGFXSetPrepared[i].actualObject, false);
            }
        }
    }

    void SetActialGFX()
    {

    }

    /// <summary>
    /// Showing re-runs SetHealth with the given health; hiding affects only the variant currently
    /// shown.
    /// </summary>
    public void SetVisible(bool _visible, float _health)
    {
        visible = _visible;
        if (visible)
        {
            SetHealth(_health);
        }
        else
        {
            if(actualGFX != null)
            {
                GameObjectUtils.SetVisibleRecursively(actualGFX, false);
            }  
        }
    }

    /// <summary>
    /// Picks the interval with lower &lt; normal &lt;= upper and shows the lower entry's object.
    /// With thresholds 0, 0.5 and 1, both 0.7 and 1.0 pick the 0.5 entry, and 0.3 picks the 0
    /// entry. A health of exactly 0 or above 1 matches no interval, so the scanned variants are
    /// hidden and actualGFX is left as it was.
    /// </summary>
    public void SetHealth(float normal)
    {
        int lenTM1 = myGFXSetPrepared.Length - 1;

        int actualID = -1;

        for (int i = 0; i < lenTM1; i++)
        {
            if (normal > myGFXSetPrepared[i].health
                && normal <= myGFXSetPrepared[i + 1].health)
            {
                actualID = i;
            }

            GameObjectUtils.SetVisibleRecursively(myGFXSetPrepared[i].actualObject, false);
        }

        if(actualID >=0 )
        {
            actualGFX = myGFXSetPrepared[actualID].actualObject;

            if (actualGFX != null)
            {
                // Visibility is applied recursively with a filter on the Unit component type; the
                // container is then pointed at this variant's transform and animation.
                GameObjectUtils.SetVisibleRecursively(actualGFX, true, new GameObjectUtils.GameObjectsByComponentFilter(typeof(Unit), true));

                buildingComponentContainer.gfx = actualGFX;
                buildingComponentContainer.gfxTf = actualGFX.GetComponent<Transform>();
                buildingComponentContainer.animation = actualGFX.GetComponent<Animation>();
            }
        }       
    }

    public void PlayAnimation(string animationName)
    {
    }

    public void SetBuildMode(bool _buildMode)
    {
        buildMode = _buildMode;
    }

    public void SetCompositAnimationProgress()
    {
    }
}
