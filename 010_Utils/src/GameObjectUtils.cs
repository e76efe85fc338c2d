/*
 * Static helpers for Unity object hierarchies. Filter objects return an ObjectFilterResult that
 * SetSharedMaterialRecursively and EnableComponentsRecursively use to skip objects, and the second
 * also uses it to prune whole subtrees. Other helpers move subtrees between layers, search
 * children or ancestors by name or component, build a readable path, compare hierarchy paths, and
 * look up a unit or building by id through the battle's players.
 */
using System;
using UnityEngine;

public static class GameObjectUtils
{

    /// <summary>
    /// Rejects objects whose name contains any of the substrings; cutChildrenOff turns the
    /// rejection into RejectWithChildren.
    /// </summary>
    public class GameObjectsByNamesFilter : IObjectFilter<GameObject>
    {
        private readonly string[] excludedNamePatterns;
        private readonly bool cutChildrenOff;

        public GameObjectsByNamesFilter(string[] nameSubstrings, bool cutChildrenOff)
        {
            this.excludedNamePatterns = nameSubstrings;
            this.cutChildrenOff = cutChildrenOff;
        }

        public ObjectFilterResult predicate(GameObject gameObject)
        {
            ObjectFilterResult filterResult = ObjectFilterResult.Accept;
            string goName = gameObject.name;
            for (int i = 0; i < excludedNamePatterns.Length; i++)
            {
                if (goName.Contains(excludedNamePatterns[i]))
                {
                    filterResult = cutChildrenOff ? ObjectFilterResult.RejectWithChildren : ObjectFilterResult.Reject;
                    break;
                }
            }
            return filterResult;
        }
    }

    /// <summary>
    /// Rejects any object that has a component of excludedType, and prunes its subtree when
    /// cutChildrenOff is set.
    /// </summary>
    public class GameObjectsByComponentFilter : IObjectFilter<GameObject>
    {
        private readonly Type excludedType;
        private readonly bool cutChildrenOff;

        public GameObjectsByComponentFilter(Type excludedType, bool cutChildrenOff)
        {
            this.excludedType = excludedType;
            this.cutChildrenOff = cutChildrenOff;
        }

        public ObjectFilterResult predicate(GameObject gameObject)
        {
            ObjectFilterResult filterResult = ObjectFilterResult.Accept;
            if (gameObject.GetComponent(excludedType) != null)
            {
                filterResult = cutChildrenOff ? ObjectFilterResult.RejectWithChildren : ObjectFilterResult.Reject;
            }
            return filterResult;
        }
    }

    /// <summary>
    /// Matches on name substrings exactly as GameObjectsByNamesFilter does; it does not look at any
    /// components.
    /// </summary>
    public class GameObjectsByComponentsFilter : IObjectFilter<GameObject>
    {
        private readonly string[] excludedNamePatterns;
        private readonly bool cutChildrenOff;

        public GameObjectsByComponentsFilter(string[] nameSubstrings, bool cutChildrenOff)
        {
            this.excludedNamePatterns = nameSubstrings;
            this.cutChildrenOff = cutChildrenOff;
        }

        public ObjectFilterResult predicate(GameObject gameObject)
        {
            ObjectFilterResult filterResult = ObjectFilterResult.Accept;
            string goName = gameObject.name;
            for (int i = 0; i < excludedNamePatterns.Length; i++)
            {
                if (goName.Contains(excludedNamePatterns[i]))
                {
                    filterResult = cutChildrenOff ? ObjectFilterResult.RejectWithChildren : ObjectFilterResult.Reject;
                    break;
                }
            }
            return filterResult;
        }
    }

    public class MaterialsByNameFilter : IObjectFilter<Material>
    {
        private readonly string[] excludedNamePatterns;

        public MaterialsByNameFilter(string[] nameSubstrings)
        {
            this.excludedNamePatterns = nameSubstrings;
        }

        public ObjectFilterResult predicate(Material material)
        {
            ObjectFilterResult filterResult = ObjectFilterResult.Accept;
            // A null material slot is accepted, so SetSharedMaterialRecursively fills it with the
            // new material. This filter never returns RejectWithChildren.
            if (material == null)
                return filterResult;

            string materialName = material.name;
            for (int i = 0; i < excludedNamePatterns.Length; i++)
            {
                if (materialName.Contains(excludedNamePatterns[i]))
                {
                    filterResult = ObjectFilterResult.Reject;
                    break;
                }
            }
            return filterResult;
        }
    }

    #region [====== Materials ======]

    /// <summary>
    /// Only EnableComponentsRecursively treats the WithChildren values differently. Elsewhere, both
    /// Accept values mean accept and both Reject values mean skip.
    /// </summary>
    public enum ObjectFilterResult
    {
        Reject = 0,
        RejectWithChildren = 1,
        Accept = 2,
        AcceptWithChildren = 3
    }

    public interface IObjectFilter<TObjectType>
    {
        ObjectFilterResult predicate(TObjectType argument);
    }

    public static void SetSharedMaterialRecursively(this GameObject target,
                                                    Material material,
                                                    IObjectFilter<GameObject> gameObjectFilter = null,
                                                    IObjectFilter<Material> materialFilter = null)
    {
        // GetComponentsInChildren returns a flat list that includes target and, by default, only
        // active objects. So RejectWithChildren skips just that renderer, not its descendants.
        MeshRenderer[] meshRenderers = target.GetComponentsInChildren<MeshRenderer>();
        foreach (var mesh in meshRenderers)
        {
            if (gameObjectFilter != null)
            {
                switch (gameObjectFilter.predicate(mesh.gameObject))
                {
                    case ObjectFilterResult.Accept:
                    case ObjectFilterResult.AcceptWithChildren:
                        break;
                    default:
                        continue;
                }
            }

            // sharedMaterials returns a copy, so the edited array must be assigned back. This
            // swaps the renderer's slots without changing the material assets.
            Material[] mats = mesh.sharedMaterials;
            if (mats != null)
            {
                for (int i = 0; i < mats.Length; i++)
                {
                    if (materialFilter != null)
                    {
                        switch (materialFilter.predicate(mats[i]))
                        {
                            case ObjectFilterResult.Accept:
                            case ObjectFilterResult.AcceptWithChildren:
                                break;
                            default:
                                continue;
                        }
                    }

                    // Each accepted slot gets the same material; rejected slots keep theirs.
                    mats[i] = material;
                }
                mesh.sharedMaterials = mats;
            }
        }
    }

    #endregion [==================]

    #region [====== Enable ======]

    /// <summary>
    /// Toggles MeshRenderers down the whole hierarchy, following the filter rules of
    /// EnableComponentsRecursively.
    /// </summary>
    public static void SetVisibleRecursively(this GameObject target, bool visible, IObjectFilter<GameObject> gameObjectFilter = null)
    {
        EnableComponentsRecursively<MeshRenderer>(target, visible, gameObjectFilter);
    }

    /// <summary>
    /// Walks the whole transform tree, inactive children included. RejectWithChildren prunes the
    /// subtree. Reject skips only this object's component but still visits its children. Accepted
    /// objects have their first TComponent enabled or disabled through SetEnabled.
    /// </summary>
    public static void EnableComponentsRecursively<TComponent>(GameObject target, bool enable, IObjectFilter<GameObject> gameObjectFilter = null) where TComponent : Component
    {
        ObjectFilterResult filterResult = (gameObjectFilter == null) ? ObjectFilterResult.Accept : gameObjectFilter.predicate(target);
        if (filterResult == ObjectFilterResult.RejectWithChildren)
            return;

        if (filterResult == ObjectFilterResult.Accept || filterResult == ObjectFilterResult.AcceptWithChildren)
        {
            TComponent enableComponent = target.GetComponent<TComponent>();
            if (enableComponent != null)
                UnityExtensions.UnityExtensionMethods.SetEnabled(enableComponent, enable);
        }
        
        Transform targetTransform = target.transform;
        for (int i = 0; i < targetTransform.childCount; i++)
        {
            EnableComponentsRecursively<TComponent>(targetTransform.GetChild(i).gameObject, enable, gameObjectFilter);
        }
    }

    public static bool IsVisible(GameObject target)
    {
        // Reports the enabled flag of only the first MeshRenderer that GetComponentInChildren
        // finds.
        MeshRenderer mr = target.GetComponentInChildren<MeshRenderer>();
        return mr.enabled;
    }

    #endregion [==================]

    #region [====== Layers ======]

    public static void MoveToLayer(GameObject target, string destLayerName)
    {
        // NameToLayer turns the name into a layer index; the private overload then sets it on
        // target and its children.
        int destLayer = LayerMask.NameToLayer(destLayerName);
        MoveToLayer(target, destLayer);
    }

    private static void MoveToLayer(GameObject target, int destLayer)
    {
        target.layer = destLayer;

        Transform transform = target.transform;
        if (transform != null)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject child = transform.GetChild(i).gameObject;
                // A child named MinimapMarker keeps its layer, and so does its whole subtree.
                if (child.name != "MinimapMarker")
                    MoveToLayer(child, destLayer);
            }
        }
    }

    #endregion [==================]

    #region [=== Find children ===]

    public static GameObject FindInChildren(GameObject root, string name, bool activeOnly = true)
    {
        GameObject result = null;
        Transform resultTransform = FindInChildren(root.transform, name, activeOnly);
        if (resultTransform != null)
            result = resultTransform.gameObject;
        return result;
    }

    /// <summary>
    /// Depth-first, pre-order search below root; root itself is not checked, and the first match
    /// ends the loop. With activeOnly, an inactive match is passed over but its children are still
    /// searched, so root→A (inactive, "X")→B ("X") returns B.
    /// </summary>
    private static Transform FindInChildren(Transform root, string name, bool activeOnly)
    {
        Transform result = null;

        for (int i = 0, rootChildCount = root.childCount; (i < rootChildCount) && (result == null); i++)
        {
            Transform targetTransform = root.GetChild(i);

            if (targetTransform.name.Equals(name) && (!activeOnly || targetTransform.gameObject.activeSelf))
                result = targetTransform;
            else
                result = FindInChildren(targetTransform, name, activeOnly);
        }

        return result;
    }

    #endregion [==================]

    #region [=== Find parents ===]

    /// <summary>
    /// Starts from the parent, so go's own component is ignored. Returns the nearest ancestor's T,
    /// or null; a null go also gives null.
    /// </summary>
    public static T GetComponentFromParent<T>(GameObject go) where T : Component
    {
        T c = null;
        if (go != null)
        {
            GameObject parent = null;
            Transform parentTrnaform = go.transform.parent;
            if (parentTrnaform)
            {
                parent = parentTrnaform.gameObject;
            }

            while (parent && parentTrnaform)
            {
                c = parent.GetComponent<T>();
                // Unity's bool conversion treats a missing or destroyed component as false.
                if (c)
                {
                    break;
                }

                parentTrnaform = parent.transform.parent;
                if (parentTrnaform)
                {
                    parent = parentTrnaform.gameObject;
                }
            }
        }
        return c;
    }

    /// <summary>
    /// Возвращает объект из веток родителей с именем <paramref name="objectName"/> начиная с объекта <paramref name="go" />
    /// </summary>
    public static GameObject GetObjectFromParentsByName(GameObject go, string objectName)
    {
        GameObject c = null;

        // Starts at go itself, so go matches when its own name equals objectName; setting parent
        // to null ends the walk.
        GameObject parent = go;
        while (parent != null)
        {
            if (parent.name == objectName)
            {
                c = parent;
                parent = null;
            }
            else
            {
                Transform parentTransform = parent.transform.parent;
                if (parentTransform != null)
                {
                    parent = parentTransform.gameObject;
                }
                else
                {
                    parent = null;
                }
            }
        }
        return c;
    }

    #endregion

    #region [=== Others ===]


    public static string GetObjectPath(GameObject go)
    {
        string rez = string.Empty;
        // Builds the path root-first, joined by "::", and writes [noname] for empty names; Root >
        // Arm > an unnamed child gives "Root::Arm::[noname]". A null or destroyed go gives an
        // empty string.
        if (go)
        {
            GameObject parent = go;
            while (parent != null)
            {
                if (parent.name.Length > 0)
                {
                    if (rez.Length > 0)
                    {
                        rez = parent.name + "::" + rez;
                    }
                    else
                    {
                        rez = parent.name;
                    }
                }
                else
                {
                    if (rez.Length > 0)
                    {
                        rez = "[noname]::" + rez;
                    }
                    else
                    {
                        rez = "[noname]";
                    }
                }

                Transform parentTransform = parent.transform.parent;
                if (parentTransform != null)
                {
                    parent = parentTransform.gameObject;
                }
                else
                {
                    parent = null;
                }
            }
        }
        return rez;
    }
    /// <summary>
    /// Asks each player in turn for a unit with this id, then for a building, and returns the first
    /// one found. Returns null when there is no players controller or no match.
    /// </summary>
    public static ObvoNexGameObject GetObjectById(int ObjectId)
    {
        ObvoNexGameObject restr = null;
        PlayersController pcon = BattleControllers.GetPlayersController();
        if (pcon != null)
        {
            System.Collections.ICollection p = pcon.GetPlayers();
            foreach(Player b in p)
            {
                restr = b.GetUnitById(ObjectId);
                if (restr == null)
                {
                    restr = b.GetBuildingById(ObjectId);
                }
                if (restr != null)
                    break;
            }
           
        }

        return restr;

    }


    /// <summary>
    /// Depth-first, pre-order search that checks objRoot first. Because it walks transforms
    /// directly, it also visits inactive children.
    /// </summary>
    public static TType GetComponentInChildren<TType>(GameObject objRoot) where TType : Component
    {
        TType instance = objRoot.GetComponent<TType>();
        if (null == instance)
        {
            Transform cont = objRoot.transform;

            int numChildren = cont.childCount;
            for (int ind = 0; ind < numChildren; ++ind)
            {
                instance = GetComponentInChildren<TType>(cont.GetChild(ind).gameObject);
                if (null != instance)
                {
                    break;
                }
            }
        }

        return instance;
    }

    public static bool IsNameEquals(GameObject go, string nameToCompare)
    {
        bool rez = false;

        string result = string.Empty;

        // Grows a '/'-joined path from go upward and compares each suffix. For Root/Arm/Hand it
        // matches "Hand", "Arm/Hand" and "Root/Arm/Hand".
        for (Transform parent = go.transform;
            parent != null && !rez;
            parent = parent.parent)
        {
            result = parent.gameObject.name + result;
            rez = result == nameToCompare;

            result = '/' + result;
        }

        if (!rez)
        {
            // The last loop step left a leading '/' on result, so this compares the absolute form,
            // "/Root/Arm/Hand" in the example above.
            rez = (result == nameToCompare);
        }

        return rez;
    }

    public static bool HasParent(GameObject go, GameObject parent)
    {
        bool found = false;

        // Starts from go's parent, so go never counts as its own parent; returns true when parent
        // is any ancestor.
        Transform parentTransform = go.transform.parent;
        while (parentTransform != null && !found)
        {
            found = (parentTransform.gameObject == parent);
            parentTransform = parentTransform.parent;
        }

        return found;
    }
    #endregion


}
