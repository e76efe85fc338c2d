using UnityEngine;

/// <summary>
/// One path point with its mode: 0 take as is, 3 or 4 for a Bezier built from that many points.
/// </summary>
public struct PPoint {
    public Vector3 p;
    public int isBezier;

    public PPoint(Vector3 p, int b){
        this.p = p;
        this.isBezier = b;
    }
}

/*
Класс пути состоит из координат точек,
и модификаторов - какой посчитан вывод наружу
0 - взять точку как она есть
3 - построить кривую Безье с 3 точками
4 - построить кривую Безье с 4 точками
*/

public class ZalranexPath {
    private PPoint[] path;

    public ZalranexPath(int size){
        path = new PPoint[size];
    }

    public Vector3 this[int i]{
        get { return path[i].p; }
        set { path[i].p = value; }
    }

    /// <summary>
    /// Returns null outside the path, which lets callers ask for neighbours past either end.
    /// </summary>
    public PPoint? get(int i) {
        if(i >= 0 && i < this.path.Length) {
            return this.path[i];
        } else {
            return null;
        }
    }

    public int Length {
        get {
            if(path != null) {
                return path.Length;
            }
            return 0;
        }
    }

    public int isBezier(int i) {
        return path[i].isBezier;
    }

    public void Bezier(int i, int b) {
        path[i].isBezier = b;
    }

    /// <summary>
    /// dest must be at least as long as this path; extra points in dest are left as they were.
    /// </summary>
    public void CopyTo(ZalranexPath dest){
        int id = 0;
        foreach(PPoint p in path) {
            dest[id] = p.p;
            dest.Bezier(id, p.isBezier);
            id++;
        }
    }
}
