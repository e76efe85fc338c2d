/*
 * Wraps a native pathfinder library that builds a 2D navigation mesh from polygon contours and
 * finds paths across it. Points go into native state one at a time through AppendPoint and are
 * closed with EndPoligon before createMesh uses them, so point-feeding calls must not interleave.
 * Unity x and z map to native x and y, and returned points get y set to 0. AddPoligon and
 * RemovePoligon do nothing until CreateMesh has run, and both raise the surface-changed observer
 * before calling native code.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ZalranexNavMesh {
	/// <summary>
	/// Native handles from createMesh, in creation order; CreateMesh returns the list position of
	/// the newest one.
	/// </summary>
	List<int> meshes;
	/// <summary>
	/// Vertices read back after the latest CreateMesh, with y fixed at 0; each CreateMesh replaces
	/// the array.
	/// </summary>
	public Vector3[] mesh;
	bool inited;
	/// <summary>
	/// Fixed begin point for the single-target isInPoligon overload; it is the origin until
	/// SetAlwaysReachablePoint is called.
	/// </summary>
	Vector3 startPoint;

	[DllImport("pathfinder")]
	static extern void AppendPoint(float x, float y); 
	[DllImport("pathfinder")]
	static extern void EndPoligon();
	[DllImport("pathfinder")]
	static extern int createMesh();
	[DllImport("pathfinder")]
	static extern bool getPath(int mesh, float x1, float y1, float x2, float y2, float radius, bool bezier);
	[DllImport("pathfinder")]
	static extern float getPathPointX(int i);
	[DllImport("pathfinder")]
	static extern float getPathPointY(int i);
	[DllImport("pathfinder")]
	static extern tmpPPoint getPathPoint(int i);
	[DllImport("pathfinder")]
	static extern int getPathLength();
	[DllImport("pathfinder")]
	static extern void cleanUp();
	[DllImport("pathfinder")]
	static extern int addPoligon(int mesh);
	[DllImport("pathfinder")]
	static extern bool removePoligon(int mesh, int id);
	[DllImport("pathfinder")]
	static extern int getMeshLength();
	[DllImport("pathfinder")]
	static extern float getMeshPointX(int i);
	[DllImport("pathfinder")]
	static extern float getMeshPointY(int i);
	[DllImport("pathfinder")]
	static extern void getMeshEdges(int mesh);
	[DllImport("pathfinder")]
	static extern bool inPoligon(int mesh, float start_x, float start_y, float x, float y);

    readonly Observer navigationSurfaceChangedObserver = new Observer();

public ZalranexNavMesh(){
	meshes = new List<int>();
	inited = false;
		startPoint = Vector3.zero;
}
	public Observer NavigationSurfaceChangedObserver
	{
		get { return navigationSurfaceChangedObserver; }
	}
/// <summary>
/// Corners go in order (x,y), (x,y+h), (x+w,y+h), (x+w,y); for example, Rect(0,0,10,5) gives (0,0),
/// (0,5), (10,5), (10,0), closed as one polygon.
/// </summary>
public void createDomain(Rect domain){
	AppendPoint(domain.position.x,domain.position.y);
	AppendPoint(domain.position.x,domain.position.y+domain.height);
	AppendPoint(domain.position.x+domain.width,domain.position.y+domain.height);
	AppendPoint(domain.position.x+domain.width,domain.position.y);
	EndPoligon();
}
	/// <summary>
	/// 用给定轮廓构建网格
	/// </summary>
	/// <param name="contours">每个元素是一个轮廓，轮廓中得每个Vector元素表示轮廓中的一个点，轮廓应该由不相交的曲线组成，并且是凸的</param>
	/// <returns>创建得到的网格标识符</returns>
public int CreateMesh(List<List<Vector3>> contours){
	foreach (var contour in contours) {		
		foreach (var point in contour) {
			//注意跨平台时unity端用3维，C++端用2维
			AppendPoint(point.x,point.z);
		}
		EndPoligon();
	}
	meshes.Add(createMesh());
	// Loads the edge points of native mesh 0 into the buffer that getMeshLength and
	// getMeshPointX/Y read, whatever handle was just created.
	getMeshEdges(0);
	List<Vector3> meshTmp = new List<Vector3>();
	int num = getMeshLength();
	DebugExtension.Log(num);
	for (int i = 0; i < num; i++) {
		Vector3  a = new Vector3(getMeshPointX(i),0,getMeshPointY(i));
		meshTmp.Add(a);
	}	
	mesh = meshTmp.ToArray();
	meshTmp = null;
	inited = true;
    return meshes.Count - 1;
}

	public void CleanUp()
	{
		cleanUp();
	}

	/// <summary>
	/// 用给定网格获得路径
	/// </summary>
	/// <param name="mesh">mesh构建的网格标识符</param>
	/// <param name="src">起始位置</param>
	/// <param name="dst">终止位置</param>
	/// <param name="radius">agent半径，寻路时合法路径到特定位置的最小距离</param>
	/// <param name="bezier">是否使用bezier插值拐点</param>
	/// <returns>ZalranexPath 包含路径</returns>
public ZalranexPath GetPath(int mesh, Vector3 src,Vector3 dst,float radius,bool bezier){
	return GetPath(mesh, src.x, src.z, dst.x, dst.z, radius, bezier);
}

	/// <summary>
	/// 用给定网格获得路径 给定位置时平面上的投影
	/// </summary>
	public ZalranexPath GetPath(int mesh,float x1,float y1, float x2,float y2,float radius,bool bezier) {
		// The path buffer is read only when getPath returns true; otherwise an empty path of
		// length 0 is returned.
		bool bRes = getPath(mesh, x1, y1, x2, y2, radius, bezier);
		if (bRes)
		{
			int num = getPathLength();
			ZalranexPath zalranexPath = new ZalranexPath(num);			
			for (int i = 0; i < num; i++)
			{
				tmpPPoint a = getPathPoint(i);
				zalranexPath[i] = new Vector3(a.x, 0, a.y);
				// Each point carries its own bezier flag from the native result.
				zalranexPath.Bezier(i, a.bezier);
			}
			return zalranexPath;
		}
		return new ZalranexPath(0);
	}
/// <summary>
/// mesh网格构造好后再增加不可通行区域
/// </summary>
/// <returns>网格中不可通行区域的标识符，路径方法里面调用此函数添加动态不可通行区域</returns>
/// <param name="circleVertices">圆形区域边界点坐标</param>
public int AddPoligon(int meshID,Vector3[] circleVertices){
		// Returns -1 before CreateMesh has run, and no points are appended.
		if (!inited){
		    return -1;
		}
		// No EndPoligon is called here; addPoligon is passed the pending points, and the id it
		// returns is what RemovePoligon takes.
		foreach (var vertice in circleVertices) {
			AppendPoint(vertice.x,vertice.z);
		}
	    navigationSurfaceChangedObserver.RaiseEvent();
		return addPoligon(meshID);
}

/// <summary>
/// 用给定的id移除不可通行区域
/// </summary>
///  <param name="poligonID">给定mesh中不可通行区域的id</param>
public bool RemovePoligon(int meshID,int poligonID){
		if (!inited){
		    return false;
		}
	    navigationSurfaceChangedObserver.RaiseEvent();
		return removePoligon(meshID, poligonID);
}

	public bool isInPoligon(int meshID, Vector3 begin,Vector3 end) {
		return inPoligon(meshID, begin.x, begin.z, end.x, end.z);
	}
	public bool isInPoligon(int meshID,Vector3 end)
	{
		// Checks from the point set by SetAlwaysReachablePoint to the target.
		return inPoligon(meshID, startPoint.x, startPoint.z, end.x, end.z);
	}
	public Vector3 GetStartPoint()
	{
		return startPoint;
	}
	public void SetAlwaysReachablePoint(Vector3 point)
	{
		startPoint = point;
	}
}
