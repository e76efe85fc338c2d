/*
 * Projects camera view rays onto world geometry. The frustum methods cast a ray through each
 * viewport corner and return the four hit points, using a collider hit where there is one and a
 * plane otherwise. The delta methods cast rays through two screen points and return the horizontal
 * offset between their hits, for example to turn a drag on screen into a move across the ground.
 */
using UnityEngine;

public class CameraUtils
{
    public static Vector3[] getFrustrumProjection(Camera camera, Plane plane)
    {
        // Corners run bottom-left, top-left, top-right, bottom-right; the array is reused to hold
        // the world hits in the same order.
        Vector3[] viewportPositions = new Vector3[]
        {
            new Vector3(0, 0, 0),
            new Vector3(0, 1, 0),
            new Vector3(1, 1, 0),
            new Vector3(1, 0, 0),
        };
        for (int i = 0; i < viewportPositions.Length; ++i)
        {
            Ray ray = camera.ViewportPointToRay(viewportPositions[i]);
            float dist;
            plane.Raycast(ray, out dist);
            viewportPositions[i] = ray.GetPoint(dist);
        }
        return viewportPositions;
    }

    public static Vector3[] getFrustrumProjection(Camera camera, Collider collider, Plane plane)
    {
        Vector3[] viewportPositions = new Vector3[]
        {
            new Vector3(0, 0, 0),
            new Vector3(0, 1, 0),
            new Vector3(1, 1, 0),
            new Vector3(1, 0, 0),
        };
        for (int i = 0; i < viewportPositions.Length; ++i)
        {
            Ray ray = camera.ViewportPointToRay(viewportPositions[i]);
            RaycastHit hitInfo;
            // Infinite length, so any hit along the ray counts; rays that miss the collider land
            // on the plane instead.
            if (collider.Raycast(ray, out hitInfo, float.PositiveInfinity))
            {
                viewportPositions[i] = hitInfo.point;
            }
            else
            {
                float dist;
                plane.Raycast(ray, out dist);
                viewportPositions[i] = ray.GetPoint(dist);
            }
        }
        return viewportPositions;
    }

    public static Vector3 getWorldDelta(Camera camera, Plane worldPlane, Vector3 destPointScreen,
        Vector3 sourcePointScreen)
    {
        Vector3[] points = new Vector3[]
        {
            destPointScreen,
            sourcePointScreen
        };
        for (int i = 0; i < points.Length; ++i)
        {
            Ray ray = camera.ScreenPointToRay(points[i]);
            float dist;
            // Raycast is false when the ray runs parallel to the plane or meets it behind the
            // origin; there is no usable point then, so the method throws.
            if (worldPlane.Raycast(ray, out dist))
            {
                points[i] = ray.GetPoint(dist);
            }
            else
            {
                throw new System.ArithmeticException();
            }
        }
        // Y is dropped: a dest hit at (5,0,3) and a source hit at (2,0,1) give (3,0,2).
        return new Vector3(points[0].x - points[1].x, 0, points[0].z - points[1].z);
    }

    public static Vector3 getWorldDelta(Camera camera, Collider worldCollider, Plane basePlane, Vector3 destPointScreen,
        Vector3 sourcePointScreen)
    {
        Vector3[] points = new Vector3[]
        {
            destPointScreen,
            sourcePointScreen
        };
        for (int i = 0; i < points.Length; ++i)
        {
            Ray ray = camera.ScreenPointToRay(points[i]);
            RaycastHit hitInfo;
            if (worldCollider.Raycast(ray, out hitInfo, float.PositiveInfinity))
            {
                points[i] = hitInfo.point;
            }
            else
            {
                float dist;
                basePlane.Raycast(ray, out dist);
                points[i] = ray.GetPoint(dist);
            }
        }
        return new Vector3(points[0].x - points[1].x, 0, points[0].z - points[1].z);
    }
}
