/*
 * Splits the meshes in an object hierarchy into submeshes with a vertex cap when the component
 * starts. splitObject hands the object's mesh to MeshSplitter.SplitIntoSubmeshes and gives the
 * MeshRenderer one copy of its shared material per submesh. splitChildren calls splitObject on
 * each direct child, so the whole subtree is covered depth-first.
 */
using UnityEngine;



public class GameObjectSplitter : MonoBehaviour {


	public int maxVerticesPerChild = 100;
	// Use this for initialization
	void Start () {
		splitObject(gameObject,maxVerticesPerChild);
	}

	public static void splitObject(GameObject obj,int maxVerticesPerChild){

		MeshFilter meshFilter =  obj.GetComponent<MeshFilter>();
		if(meshFilter!=null){ // если это просто объект со сеткой
			Mesh currMesh = meshFilter.mesh;
			int submCnt = MeshSplitter.SplitIntoSubmeshes(currMesh,maxVerticesPerChild);
			// Materials are rebuilt only when the split yields more than one submesh; with one,
			// the renderer keeps its single material.
			if(submCnt>1){
				MeshRenderer meshrend = obj.GetComponent<MeshRenderer>();
				if(meshrend!=null){ // чтобы подсунуть правильное колличество материалов
					Material currMat = meshrend.sharedMaterial;
					Material[] newMats = new Material[submCnt];
					for(int i =0;i<newMats.Length;i++){ 
						newMats[i] = currMat;
					}
					meshrend.sharedMaterial = null;
					meshrend.sharedMaterials = newMats;
				}
			}
		}


		// на детей - пробуем рекурсивно
		splitChildren(obj,maxVerticesPerChild);
	}

	static void splitChildren(GameObject obj,int maxVerticesPerChild){
		Transform objTransf = obj.transform;
		for(int i =0;i<objTransf.childCount;i++){
			Transform curr = objTransf.GetChild(i);
			splitObject(curr.gameObject,maxVerticesPerChild);
		}
	}
}
