using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller for hidden game objects. Hides StaticGameObjects underground, hide target object behind the new GameObject. 
/// New GameObject displayes and controls by HiddenObjectScript.
/// </summary>
public class HiddenObjectController  {

	/// <summary>
	/// Only this many buildings can be hidden at once; once the pool is empty, Capture does
	/// nothing.
	/// </summary>
	private const int			SHADOWMIRRORS_BUFFER_SIZE = 2;
	private List<HCHiddenGameObject> freeMirrors;
	private List<HCHiddenGameObject> assignedMirrors;
	private bool locked; 

	/// <summary>
	/// Creates the pool objects.
	/// </summary>
	public HiddenObjectController() {
		freeMirrors = new List<HCHiddenGameObject>();
		assignedMirrors = new List<HCHiddenGameObject>();
		
		GameObject root = CreateMirrorsRoot ();
		if (root != null) {
			for (int i = 0; i < SHADOWMIRRORS_BUFFER_SIZE; i++) {
				GameObject newMirrorObject = new GameObject();
				if (newMirrorObject != null) {
					newMirrorObject.AddComponent<HCHiddenGameObject>();
					newMirrorObject.name = "Mirror " + i.ToString ();
					newMirrorObject.transform.parent = root.transform;
					freeMirrors.Add (newMirrorObject.GetComponent<HCHiddenGameObject>());
				}
			}
		}
	}
	
	private GameObject CreateMirrorsRoot(){
		GameObject retVal = null;
		
		GameWorld world = GameWorld.GetInstance ();
		if (world != null) {
			retVal = new GameObject ();
			retVal.name = "MirrorRoot";
			retVal.transform.parent = world.transform;
		}

		return retVal;
	}

	/// <summary>
	/// Locks this instance.
	/// </summary>
	public void Lock(){
		// While locked, Capture ignores requests; Release still works.
		locked = true;
	}
	
	/// <summary>
	/// Unlocks this instance.
	/// </summary>
	public void Unlock(){
		locked = false;
	}

	/// <summary>
	/// Gets assigned mirros.
	/// </summary>
	public List<HCHiddenGameObject> GetMirrors(){
		return assignedMirrors;
	}
	
	/// <summary>
	/// Capture target object. Hide target object and display new mirror object instead real target object.
	/// </summary>
	/// <param name="targetObject">Host Game Object.</param>
	public void Capture(ObvoNexGameObject targetObject) {

		if (!locked) {
			Transform targetTransform = targetObject.transform.FindChild ("Root");
			if (targetTransform != null) {
				GameObject gfxObject = targetTransform.gameObject;
				if (gfxObject != null) {
					// The clone is made only when a free mirror remains in the pool.
					GameObject newMirrorClone = freeMirrors.Count > 0 ? UnityEngine.Object.Instantiate<GameObject> (gfxObject) : null;
					
					if (newMirrorClone && freeMirrors.Count > 0) {
						HCHiddenGameObject mirror = freeMirrors [0];
						freeMirrors.RemoveAt (0);
						assignedMirrors.Add (mirror);
						
						Player owner = targetObject.GetOwner ();
						StaticGameObject staticObject = targetObject as StaticGameObject;
						
						// Without an owner or a static object the mirror stays assigned but shows
						// no graphics.
						if (owner != null) {
							if (staticObject != null){
								// Reset to identity before SetGfxObject, so the clone attaches in
								// local space before the mirror moves onto the target.
								mirror.transform.position = Vector3.zero;
								mirror.transform.rotation = Quaternion.identity;

								mirror.SetGfxObject(newMirrorClone);
								mirror.transform.position = targetObject.transform.position;
								mirror.transform.rotation = targetObject.transform.rotation;
								
								Material buildMaterial = owner.GetMaterialByBuildingId(staticObject.buildType);
								Material newMaterialClone = UnityEngine.Object.Instantiate(buildMaterial) as Material;
								mirror.SetMaterial (newMaterialClone);
							}else{
								UnityEngine.Object.Destroy (newMirrorClone);
								DebugExtension.LogError ("Can't hide non StaticGameObject!");
							}
						} else {
							UnityEngine.Object.Destroy (newMirrorClone);
							DebugExtension.LogError ("Can't hide non-owned object!");
						}
						
						GameObjectUtils.SetVisibleRecursively (mirror.gameObject, true, 
						                                       new GameObjectUtils.GameObjectsByComponentFilter (typeof(Unit), true));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Release specified targetObject from memory.
	/// </summary>
	/// <param name="targetObject">Target object already used by Hidden object controller.</param>
	public void Release(HCHiddenGameObject targetObject) {

		// No break, so duplicate entries are all removed; an unknown object is ignored.
		for (int i = 0; i < assignedMirrors.Count; i++) {
			if (assignedMirrors[i] == targetObject){
				assignedMirrors.RemoveAt(i);
				freeMirrors.Add (targetObject);
				GameObjectUtils.SetVisibleRecursively(targetObject.gameObject, false, 
				                                       new GameObjectUtils.GameObjectsByComponentFilter (typeof(Unit), true));
				targetObject.ReleaseGfxObject();
			}
		}
	}
}
