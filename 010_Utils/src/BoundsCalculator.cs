using UnityEngine;

public class BoundsCalculator
{
    // Drawbacks of calculating boundaries directly from geometry or collider:
    // 1) It depends on actual geometry, which is natural consequence; 
    // 2) Renderer-based calculation may take unnormal scale into account, must be tested;
    // Advantages:
    // 1) Doesn't depend on GD's settings;
    public static Bounds GetBounds(GameObject obj)
    {
        return GetBoundsRecursively(obj);
    }

    /// <summary>
    /// A collider on an object wins, and that object's children are then ignored.
    /// </summary>
    private static Bounds GetBoundsRecursively(GameObject obj)
    {
        if (obj.GetComponent<Collider>() != null)
        {
            return obj.GetComponent<Collider>().bounds;
        }

        Transform objTransform = obj.transform;
        // Without a renderer, a zero-size box at the pivot is used, so the pivot is always inside
        // the result.
        Bounds result = obj.GetComponent<Renderer>() == null
            ? new Bounds(objTransform.TransformPoint(Vector3.zero), Vector3.zero)
            : obj.GetComponent<Renderer>().bounds;

        for (int i = 0; i < objTransform.childCount; i++)
        {
            GameObject child = objTransform.GetChild(i).gameObject;

            Bounds childBounds = GetBoundsRecursively(child);
            // Each child box grows the result recursively, so the whole hierarchy is covered.
            result.Encapsulate(childBounds.min);
            result.Encapsulate(childBounds.max);
        }

        return result;
    }

    // counter-clock wise
    public static Vector3[] EnumerateBoundsPoints(Bounds bounds)
    {
        Vector3 center = bounds.center;
        Vector3 extents = bounds.extents;

        Vector3[] result = new Vector3[8];
        result[0] = center - extents;
        extents.z *= -1;
        result[1] = center - extents;
        extents.x *= -1;
        result[2] = center - extents;
        extents.z *= -1;
        result[3] = center - extents;
        extents.x *= -1;
        extents.y *= -1;
        result[4] = center - extents;
        extents.z *= -1;
        result[5] = center - extents;
        extents.x *= -1;
        result[6] = center - extents;
        extents.z *= -1;
        result[7] = center - extents;

        return result;
    }
}
