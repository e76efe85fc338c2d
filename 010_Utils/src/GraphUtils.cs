/*
 * Turns triangle mesh data into outline contours in the XZ plane and analyses them. A vertex
 * adjacency matrix counts how often each edge is used, and a depth-first walk over that matrix
 * collects vertex loops. The loops can then be thinned of collinear points, bounded by rectangles,
 * oriented, and ranked by how many other contours enclose them. GPolygon projects a contour to 2D
 * points and answers point-in-polygon queries using GPoint classification.
 */
using UnityEngine;
using System.Collections.Generic;
public class GPolygon{
    public enum PointBelonging{
        INSIDE,OUTSIDE,BOUNDARY
    }
    private enum EdgeType{
        TOUCHING,CROSSING,INESSENTIAL
    }
    /// <summary>
    /// Set from the source contour's winding; edge() uses it to choose the traversal order.
    /// </summary>
    private bool isClockwise;
    public List<GPoint> vertices;
    public GPolygon(){
        isClockwise=true;
        vertices = new List<GPoint>();
    }
    public GPolygon(IList<GPoint> src){
        isClockwise=true;
        vertices = new List<GPoint>(src);
    }
    /// <summary>
    /// Projects each Vector3 onto the XZ plane, storing z as the 2D y coordinate.
    /// </summary>
    public GPolygon(IList<Vector3> src){
        isClockwise = GraphUtils.IsContourClockwise(src);
        vertices = new List<GPoint>();
        foreach (Vector3 p in src){
            vertices.Add(new GPoint(p.x,p.z));
        }
    }
    public int size(){
        return vertices.Count;
    }
    /// <summary>
    /// Clockwise polygons yield edges i to i+1 with wrap-around; otherwise edges run backwards,
    /// e.g. with 4 vertices, i = 0, 1, 2, 3 gives 0→3, 3→2, 2→1, 1→0.
    /// </summary>
    public GEdge edge(int i){
        if (isClockwise){
            return new GEdge(vertices[i],vertices[(i+1)%vertices.Count]);
        }
        else{
            int org = 0;
            if (i>0){
                org = vertices.Count-i;
            }
            int dest = org-1;
            if (dest<0){
                dest = vertices.Count-1;
            }
            return new GEdge(vertices[org],vertices[dest]);
        }
    }
    /// <summary>
    /// Crossing-number test: each crossing edge flips the parity bit, and an odd count means
    /// INSIDE. Any edge the point lies on returns BOUNDARY at once.
    /// </summary>
    public static PointBelonging pointInPolygon(GPoint p,GPolygon poly){
        int val = 0;
        for (int i=0;i<poly.size();i++){
            GEdge edge = poly.edge(i);
            EdgeType et = edgeType(p,edge);
            if (et == EdgeType.TOUCHING){
                return PointBelonging.BOUNDARY;
            }
            else if (et==EdgeType.CROSSING){
                val = 1-val;
            }
        }
        return val == 0?PointBelonging.OUTSIDE:PointBelonging.INSIDE;
    }
    /// <summary>
    /// The crossing test is half-open in y, strictly above one end and at or below the other, so a
    /// line through a vertex shared by two edges is counted once rather than twice.
    /// </summary>
    private static EdgeType edgeType(GPoint p,GEdge e){
        GPoint org = e.org;
        GPoint dest = e.dest;
        switch (p.classify(e)){
        case GPoint.Position.LEFT:
            return (org.y<p.y && p.y<=dest.y)?EdgeType.CROSSING:EdgeType.INESSENTIAL;
        case GPoint.Position.RIGHT:
            return (dest.y<p.y && p.y<=org.y)?EdgeType.CROSSING:EdgeType.INESSENTIAL;
        case GPoint.Position.BETWEEN:
        case GPoint.Position.ORIGIN:
        case GPoint.Position.DESTINATION:
            return EdgeType.TOUCHING;
        default:
            return EdgeType.INESSENTIAL;
        }
    }
}
public static class GraphUtils{
    /// <summary>
    /// Returns an n×n matrix where entry [a][b] counts the triangles that use edge a–b, kept
    /// symmetric; e.g. triangles (0,1,2) and (0,2,3) give [0][2] = 2 and [0][1] = 1. Memory grows
    /// with the square of the vertex count.
    /// </summary>
    public static int[][] BuildNeighborhoodMatrix(MeshDataStorage meshData) {
        int n = meshData.GetVerticesCount();
        int[][] neighborhoodMatrix = new int[n][];
        for (int i=0;i<n;i++){
            neighborhoodMatrix[i]=new int[n];
        }
        for (int i=0;i<meshData.GetTrianglesCount();i++){
            int v1,v2,v3;
            meshData.GetTriangleAt(i,out v1,out v2,out v3);
            AddNeighbors(neighborhoodMatrix,v1,v2);
            AddNeighbors(neighborhoodMatrix,v2,v3);
            AddNeighbors(neighborhoodMatrix,v3,v1);
        }
        return neighborhoodMatrix;
    }
    private static void AddNeighbors(int[][] matrix,int v1,int v2){
        matrix[v1][v2]++;
        matrix[v2][v1]++;
    }
    /// <summary>
    /// Vertex indices in the matrix must index contoursData. Walked edges are marked by making them
    /// negative, and every row is walked, so the final pass that flips every sign restores the
    /// matrix to its input values.
    /// </summary>
    public static List<List<Vector3>> ExtractContours (int[][] matrix,MeshDataStorage contoursData) {
        List<List<Vector3>> contours = new List<List<Vector3>>();
        for (int i=0;i<matrix.Length;i++){
            List<Vector3> contour = new List<Vector3>();
            ExtractContour(matrix,i,contour,contoursData);
            if (contour.Count>0) contours.Add(contour);
        }
        for (int i=0;i<matrix.Length;i++){
            for (int j=0;j<matrix[i].Length;j++){
                matrix[i][j]*=-1;
            }
        }
        return contours;
    }
    /// <summary>
    /// Depth-first walk: each unvisited edge from row is marked in both directions, its far vertex
    /// is appended, and the walk continues from there. For a ring 0–1–2–3 started at 0, the contour
    /// is 1, 2, 3, 0, with the start vertex last. Recursion depth grows with the contour length.
    /// </summary>
    public static void ExtractContour(int[][] matrix,int row,List<Vector3> contour, MeshDataStorage contoursData) {
        for (int i=0;i<matrix[row].Length;i++){
            if (matrix[row][i]>0){
                matrix[row][i]*=-1;
                matrix[i][row]*=-1;
                contour.Add(contoursData.GetVertexAt(i));
                ExtractContour(matrix,i,contour,contoursData);
            }
        }
    }
    /// <summary>
    /// The depth of a contour is the number of other contours that strictly contain its first
    /// vertex; a vertex lying on another contour's boundary adds nothing. A hole inside one outline
    /// gets 1 and the outline gets 0. Every contour must be non-empty.
    /// </summary>
    public static List<int> CalculateContoursNesting(List<List<Vector3>> contours){
        List<int> depths = new List<int>();
        List<GPolygon> polygons = new List<GPolygon>();
        for (int i=0;i<contours.Count;i++){
            polygons.Add(new GPolygon(contours[i]));
        }
        for (int i=0;i<polygons.Count;i++){
            depths.Add(0);
            GPoint p = new GPoint(contours[i][0].x,contours[i][0].z);
            for (int j=0;j<polygons.Count;j++){
                if (i==j){
                    continue;
                }
                GPolygon.PointBelonging result = GPolygon.pointInPolygon(p,polygons[j]);
                if (result==GPolygon.PointBelonging.INSIDE){
                    depths[i]++;
                }
            }
        }
        return depths;
    }
    public static void OptimizeContours(List<List<Vector3>> contours){
        foreach (List<Vector3> contour in contours){
            OptimizeContour(contour);
        }
    }
    /// <summary>
    /// Removes the middle point of any three consecutive points whose angle is within
    /// MathUtils.Precision of 0 or 180 degrees. The expression equals 90 minus |90 − angle|, so
    /// 180° gives 0 and 90° gives 90. Walking from the end keeps the index valid after RemoveAt,
    /// and removal stops once fewer than three points remain.
    /// </summary>
    public static void OptimizeContour(List<Vector3> contour){
        for (int i=contour.Count-1;i>=0 && contour.Count>=3;i--){
            int curr = i;
            int next = (curr + 1) % contour.Count;
            int nextnext = (next+1) % contour.Count;
            float angle = Mathf.Abs(Mathf.Abs(90.0f-Vector3.Angle(contour[curr]-contour[next],contour[nextnext]-contour[next]))-90.0f);
            if (angle<=MathUtils.Precision){           
                contour.RemoveAt(next);
            }
        }
    }
    /// <summary>
    /// The Rect's x and y hold the contour's X and Z ranges; each contour must have at least one
    /// point.
    /// </summary>
    public static Rect[] CalculateContoursRects(List<List<Vector3>> contours){
        Rect[] rects = new Rect[contours.Count];
        for (int i=0;i<contours.Count;i++){
            float xmin = contours[i][0].x;
            float xmax = contours[i][0].x;
            float zmin = contours[i][0].z;
            float zmax = contours[i][0].z;
            for (int j=1;j<contours[i].Count;j++){
                if (xmin>contours[i][j].x){
                    xmin = contours[i][j].x;
                }
                if (xmax<contours[i][j].x){
                    xmax = contours[i][j].x;
                }
                if (zmin>contours[i][j].z){
                    zmin = contours[i][j].z;
                }
                if (zmax<contours[i][j].z){
                    zmax = contours[i][j].z;
                }
            }
            rects[i] = Rect.MinMaxRect(xmin,zmin,xmax,zmax);
        }
        return rects;
    }
    /// <summary>
    /// Reverses in place only when the measured winding differs from the requested one.
    /// </summary>
    public static void RedirectContourClockwise(List<Vector3> contour, bool clockwise){
        bool currentDir = IsContourClockwise(contour);
        if (currentDir != clockwise){
            contour.Reverse();
        }
    }
    /// <summary>
    /// Starts at the vertex with the largest x, the first one on ties, which lies on the convex
    /// hull, so the turn there gives the winding. The sign of the cross product's y decides:
    /// incoming (1,0,1) then outgoing (−1,0,1) gives 1·(−1) − 1·1 = −2, which reads as not
    /// clockwise. While the turn is within MathUtils.Precision of zero, the outgoing point moves
    /// further ahead while inc stays below Count − 2.
    /// </summary>
    public static bool IsContourClockwise(IList<Vector3> contour){
        float zf = 0.0f;
        int R = 0;
        
        for (int i=1;i<contour.Count;i++){
            if (contour[R].x<contour[i].x){
                R = i;
            }
        }
        int r = R;
        int inc = 1;
        do{
            int rprev = r-1;
            if (rprev<0){
                rprev = contour.Count-1;
            }
            int rnext = (r+inc)%contour.Count;
            Vector3 A = (contour[r]-contour[rprev]).normalized;
            Vector3 B = (contour[rnext]-contour[r]).normalized;
            zf = Vector3.Cross(A,B).y;
            if (zf>MathUtils.Precision || zf<-MathUtils.Precision){
                break;
            }
            inc++;
        }while(inc<contour.Count-2);
        return zf>0.0f;
    }
}
