/*
 * Keeps a SelectionArea registered with the battle's selection controller while the owning object
 * is visible and active. LateUpdate attaches an area when none is owned and detaches it once the
 * object is hidden or inactive. OnEnable tries to attach, and OnDisable detaches.
 */
using System;
using UnityEngine;

public class SelectionAreaUpdater : MonoBehaviour {
	private SelectionArea ownedArea;
	private ObvoNexGameObject controlledHCGO;

	private float sideSize = 70;	//SelectionArea's sides size

	// Use this for initialization
	void Start() {
		// Start runs after the first OnEnable, so that early attach attempt finds controlledHCGO
		// null and does nothing.
		controlledHCGO = GetComponent<ObvoNexGameObject>();
		if (!controlledHCGO)
			throw new Exception("SelectionAreaUpdater has to be attached to the same object with ObvoNexGameObject");
	}

	void LateUpdate() {
		TryToAttachSelectionArea();
		TryToDetachSelectionArea();
	}

	private void TryToAttachSelectionArea() {
		if (controlledHCGO != null && controlledHCGO.IsVisible() && controlledHCGO.gameObject.activeSelf && ownedArea == null)
        {
            AttachSelectionArea();
        }
	}

	private void TryToDetachSelectionArea() {
		if (controlledHCGO != null && (!controlledHCGO.IsVisible() || !controlledHCGO.gameObject.activeSelf) && ownedArea != null)
        {
            DetachSelectionArea();
        }
	}

	/// <summary>
	/// Create new SelectionArea and attach it to the SelectionController if unit is still active
	/// </summary>
	private void AttachSelectionArea() {
        if (BattleControllers.IsInited())
        {
			// The side is 10% of screen height, e.g. 108 pixels at 1080, which replaces the
			// initial 70.
			sideSize = Screen.height * 0.1f;
			ownedArea = new SelectionArea(sideSize, sideSize, controlledHCGO, BattleControllers.GetCameraController());

            var building = controlledHCGO as BuildingObject;
            if (building != null && building.IsFitting())
            {
                // SelectionArea.CompareTo subtracts priorities, so -1 orders fitting buildings
                // ahead of areas with priority 0.
                ownedArea.Priority = -1;
            }

            BattleControllers.GetSelectionController().AddArea(ownedArea);
		}
	}

	/// <summary>
	/// Detach the SelectionArea, owned by this Unit
	/// </summary>
	private void DetachSelectionArea() {
		BattleControllers.GetSelectionController().RemoveArea(ownedArea);
		ownedArea = null;
	}

	void OnEnable() {
		TryToAttachSelectionArea();
	}

	void OnDisable() {
		if (ownedArea != null && BattleControllers.IsInited())
			DetachSelectionArea();
	}
}
