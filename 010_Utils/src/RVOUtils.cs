using System.Collections.Generic;

/// <summary>
/// Utils for RVO and Unity interop
/// </summary>
public static class RVOUtils
{
    /// <summary>
    /// Convert RVO 2D position to Unity Vector 3
    /// </summary>
    public static UnityEngine.Vector3 RVOPosToUnityPos( UnityEngine.Vector2 pos, float height )
    {
        // RVO Y maps to Unity Z, and the caller supplies the height because the 2D plane has none,
        // e.g. (3, 5) at height 1 becomes (3, 1, 5).
        return new UnityEngine.Vector3( pos.x, height, pos.y );
    }

    /// <summary>
    /// Convert Unity Vector3 position to RVO 2D position
    /// </summary>
    public static UnityEngine.Vector2 UnityPosToRVOPos( UnityEngine.Vector3 pos )
    {
        // Unity Y is dropped, so points that differ only in height land on the same RVO position,
        // e.g. (3, 1, 5) becomes (3, 5).
        return new UnityEngine.Vector2( pos.x, pos.z );
    }

    /// <summary>
    /// Convert Unity Vector3 contoures to RVO 2D contours
    /// </summary>
    public static List<List<UnityEngine.Vector2>> ContoursToRVOContours( List<List<UnityEngine.Vector3>> contours )
    {
        // Contours and their points keep their input order. An empty contour gives an empty RVO
        // contour.
        List<List<UnityEngine.Vector2>> contoursRVO = new List<List<UnityEngine.Vector2>>( contours.Count );
        foreach ( List<UnityEngine.Vector3> contour in contours )
        {
            List<UnityEngine.Vector2> contourRVO = new List<UnityEngine.Vector2>();
            foreach ( UnityEngine.Vector3 point in contour )
                contourRVO.Add( RVOUtils.UnityPosToRVOPos( point ) );

            contoursRVO.Add( contourRVO );
        }

        return contoursRVO;
    }
}
