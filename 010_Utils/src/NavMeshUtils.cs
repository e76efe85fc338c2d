/*
 * Layer-mask helpers plus a custom ray test against the Unity navigation mesh. Init caches the
 * triangulation, its MeshDataStorage and one Plane per triangle; Raycast relies on those caches,
 * so Init must run first. Raycast checks triangles in order and intersects the ray with each
 * triangle's plane. It accepts the first point lying inside a triangle, which is not necessarily
 * the nearest.
 */
using UnityEngine;

public static class NavMeshUtils {
    public static bool CheckLayer(int layer, int layerMask) {
        int lm = LayerToLayersMask(layer);

        // True only when the layer's bit is set in the mask. C# uses only the low five bits of the
        // shift count, so layer 33 maps to the same bit as layer 1.
        return (lm & layerMask) == lm;
    }

    public static int LayersToLayersMask(int[] layers) {
        int result = 0;
        
        foreach(int layer in layers) {
            result |= LayerToLayersMask(layer);
        }

        return result;
    }

    public static int LayerToLayersMask(int layer) {
        return 1 << layer;
    }

    public static int LayerNameToLayer(string name) {
        return NavMesh.GetNavMeshLayerFromName(name);
    }

    static NavMeshTriangulation tr;
    static MeshDataStorage mds;
    static Plane[] planes;

    public static void Init() {
        tr = NavMesh.CalculateTriangulation();
        mds = new MeshDataStorage(tr.vertices, tr.indices);
        planes = new Plane[mds.GetTrianglesCount()];

        for(int i = 0; i < mds.GetTrianglesCount(); i++) {
            int aID, bID, cID;
            mds.GetTriangleAt(i, out aID, out bID, out cID);
            Vector3 t1 = mds.GetVertexAt(aID);
            Vector3 t2 = mds.GetVertexAt(bID);
            Vector3 t3 = mds.GetVertexAt(cID);

            planes[i] = new Plane(t1, t2, t3);
        }
    }

    
    public static bool Raycast(Vector3 sourcePosition, Ray ray, int layersMask, out NavMeshHit hit) {

        hit = new NavMeshHit();
        //вычисление пересечений
        int[] layers = tr.layers;
        for(int i = 0; i < mds.GetTrianglesCount(); i++) {
            if(CheckLayer(layers[i], layersMask)) {
                //найти пересечение с плоскостью, вычислить есть ли вершины в точке пересечения
                bool rayIntersected;
                float scale;

                // Plane.Raycast fails when the ray is parallel or points away from the plane, so
                // the reversed ray is tried. The reversed direction stays in ray for the triangles
                // checked after this one.
                rayIntersected = planes[i].Raycast(ray, out scale);

                if(!rayIntersected) {
                    var direction = ray.direction;
                    direction = -1 * direction;
                    ray.direction = direction;
                    rayIntersected = planes[i].Raycast(ray, out scale);
                }
                if(rayIntersected) {
                    var point = ray.GetPoint(scale);

                    int aID, bID, cID;
                    mds.GetTriangleAt(i, out aID, out bID, out cID);
                    Vector3 t1 = mds.GetVertexAt(aID);
                    Vector3 t2 = mds.GetVertexAt(bID);
                    Vector3 t3 = mds.GetVertexAt(cID);

                    var o = t1 - point;
                    var e = t2 - point;
                    var b = t3 - point;

                    // Inside-triangle test: the angles the three corners subtend at the point add
                    // up to 360 degrees when the point lies inside and less when outside.
                    // MathUtils.Precision gives the tolerance.
                    var angle1 = Vector3.Angle(o, e);
                    var angle2 = Vector3.Angle(e, b);
                    var angle3 = Vector3.Angle(b, o);

                    if(angle1+angle2+angle3 >= 360-MathUtils.Precision) {
                        hit.hit = true;
                        hit.position = point;
                        break;
                    }
                }
            }
        }

        // hit stays default, with hit false, when no triangle matches.
        return hit.hit;
    }
}
