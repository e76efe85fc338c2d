/*
 * Turns per-frame pointer gestures into camera, selection and drag actions for the battle view.
 * Start picks a TouchController on iOS and Android and a MouseController elsewhere, and Init must
 * then supply the camera controller and map marker before any input is handled. Each frame, Update
 * advances the input controller and dispatches on the current state. Idle classifies a new gesture
 * in the order tap, drag, double tap, zoom, and every other state carries that gesture on until it
 * ends, then falls back to Idle. Dragging of owned objects is negotiated through the drag
 * observers: subscribers grant or refuse the drag and then receive position updates and a final
 * end message.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Класс-буррито и клиент для RTSCameraController.
 * Собственно самый обвертка всего что связано с управлением юнитами/камерой 
 * и игроком. Внутренний был проще было назвать RTSCameraTranstationController.
 * */
public class HCInputController : MonoBehaviour {

    /// <summary>
    /// States of the per-frame gesture machine in Update; each gesture starts in Idle, and every
    /// other state returns to Idle when its gesture ends.
    /// </summary>
    private enum InputControllerState {
        Idle,
        MoveCamera,
        RectSelecter,
        ZoomMode,
        DragGameObject,
        TryCreateBuildingMode
    };

	/// <summary>
	/// Platform-specific gesture source created in Start; the position getters used here return
	/// screen positions in pixels.
	/// </summary>
	private BaseInputController inputController;
	private InputControllerState myState;

    private RTSCameraController rtsCamera;
    private MapPointMarkerController mapMarker;

    /// <summary>
    /// Set by Lock and cleared by UnLock; while it is set, Update reads no input and arms a reset
    /// for the first unlocked frame.
    /// </summary>
    private bool isLocked = false; //do not disturb!

    //BeginDragGameObject
    private readonly Observer<BeginDragGameObjectMessage> beginDragGameObjectObserver = new Observer<BeginDragGameObjectMessage>();
    /// <summary>
    /// Raised from Idle when a drag starts on an object owned by the local player; a subscriber
    /// sets DragObjectGranted on the message to switch to DragGameObject instead of moving the
    /// camera.
    /// </summary>
    public Observer<BeginDragGameObjectMessage> BeginDragGameObjectObserver {
        get {return beginDragGameObjectObserver;}
    }

    private readonly Observer<EndDragGameObjectMessage> endDragGameObjectObserver = new Observer<EndDragGameObjectMessage>();
    /// <summary>
    /// Raised once when a granted drag ends, carrying the final screen position.
    /// </summary>
    public Observer<EndDragGameObjectMessage> EndDragGameObjectObserver {
        get {return endDragGameObjectObserver;}
    }

    private readonly Observer<UpdateDragGameObjectMessage> updateDragGameObjectObserver = new Observer<UpdateDragGameObjectMessage>();
    /// <summary>
    /// Raised on every frame of a granted drag with the current screen position.
    /// </summary>
    public Observer<UpdateDragGameObjectMessage> UpdateDragGameObjectObserver {
        get {return updateDragGameObjectObserver;}
    }

    private readonly Observer<bool> uiInputBlockObserver = new Observer<bool>();
    /// <summary>
    /// Carries true from TryBlocUIInput and false from TryDeblocUIInput; this class raises it but
    /// does not react to it itself.
    /// </summary>
    public Observer<bool> UIInputBlockObserver {
        get {return uiInputBlockObserver;}
    }


    /// <summary>
    /// Unity runs Start before this component's first Update, so inputController exists by the time
    /// Update uses it.
    /// </summary>
    void Start () {
        if(Application.platform == RuntimePlatform.IPhonePlayer || 
           Application.platform == RuntimePlatform.Android) {
            inputController = new TouchController();
        } else {
            inputController = new MouseController();
        }
        myState = InputControllerState.Idle;
        isLocked = false;
	}


    /// <summary>
    /// Update and the selection methods call rtsCamera without a null check, so Init is needed
    /// before input is handled; it also arms a reset so the first active frame discards gesture
    /// state gathered earlier.
    /// </summary>
    public void Init (GameObject mapPointMarker) {
        rtsCamera = BattleControllers.GetCameraController();

        mapMarker = mapPointMarker.GetComponent<MapPointMarkerController>();
    
        prepareToReset = true;
    }


#region for minimap

    /**
     * Вывести метку на карте для точки входа в карту
     * */
    private void ShowMapPointMarker (Vector3 pos) {
        // Does nothing when Init found no MapPointMarkerController on the marker object.
        if (mapMarker != null) {
            mapMarker.SetPosition(pos);
            mapMarker.PlayAnimation();
        }
    }
 #endregion

    /**
     * Выделить всех Юнитов игрока на экране
     * */   
    public void SelectAllUnitsOnScreen() {
        // A selection from the screen origin to the far corner, for example from (0, 0) to (1920,
        // 1080), covers the whole screen in one start, process and stop sequence.
        Vector3 maxPos = new Vector3(Screen.width, Screen.height, 0.0f);

        rtsCamera.startSelection(Vector3.zero);
        rtsCamera.processSelection(maxPos);
        rtsCamera.stopSelection();
    }

    /**
     * Выделить всех на экране
     * */   
    public void SelectAllInScreen() {
        // Uses the same full-screen rectangle sequence as SelectAllUnitsOnScreen; which objects
        // end up selected is decided inside rtsCamera.
        Vector3 maxPos = new Vector3(Screen.width, Screen.height, 0.0f);

        rtsCamera.startSelection(Vector3.zero);
        rtsCamera.processSelection(maxPos);
        rtsCamera.stopSelection();
    }

    /// <summary>
    /// True means the input controller must be reset before it is next updated; it is set
    /// initially, by Init, and on every locked frame.
    /// </summary>
    private bool prepareToReset = true;
    void Update() {
        // While either the battle-wide lock or this controller's own lock is on, no input is read
        // at all and the current state is left as it was.
        if (BattleControllers.IsLocked() || isLocked) {
            prepareToReset = true;
            return;
        }

        // The reset on the first frame after a lock keeps touches or presses that began while
        // locked from showing up as gestures.
        if (prepareToReset) {
            prepareToReset = false;
            inputController.Reset();
        }

        // Must run before the state switch so every detector and position getter below sees this
        // frame's input.
        inputController.Update();

        switch (myState) {

        case InputControllerState.Idle:
            IdleHandler();
            break;


        case InputControllerState.ZoomMode:

            // Zoom mode lasts until the controller reports zoom off; until then every frame
            // applies the current pinch or scroll amount.
            if (inputController.IsZoomOff()) {
                myState = InputControllerState.Idle;
                break;
            }

            rtsCamera.zoomCamera(inputController.ConvergenceDetect());
            break;


        case InputControllerState.MoveCamera:
                
            // While a single-pointer drag continues without a second finger or scroll, the camera
            // follows the pointer directly by the gap between the previous and current positions,
            // with kinetic scrolling off.
            if (inputController.DragDetect() && (!inputController.ZoomDetect())) {
                rtsCamera.enableKineticScrolling(false);
                rtsCamera.translateCamera(inputController.GetCurrentPosition(), inputController.GetPrevPosition());
            } else {

                rtsCamera.enableKineticScrolling(true);

                // When the drag ends, the last frame's pointer offset decides the hand-off. Above
                // 1 pixel, one final translation is made with kinetic scrolling on. Otherwise
                // kinetic scrolling is switched off. For example, an offset of (0.6, 0.6) has a
                // magnitude of about 0.85 and takes the off branch.
                Vector3 delta = inputController.GetOffset();

                if (delta.magnitude > 1.0f) {
                    rtsCamera.enableKineticScrolling(true);
                    rtsCamera.translateCamera(inputController.GetCurrentPosition(), inputController.GetPrevPosition());
                } else {
                    rtsCamera.enableKineticScrolling(false);
                }                
                                   
                myState = InputControllerState.Idle;
            }
            break;


        case InputControllerState.RectSelecter:
            // The rectangle follows the last accepted pointer position and is closed with
            // stopSelection on the first frame the drag is no longer detected.
            rtsCamera.processSelection(inputController.GetSafeCurrentPosition());

            if (!inputController.DragDetect()) {
                rtsCamera.stopSelection();
                myState = InputControllerState.Idle;
            }
            break;

            
        case InputControllerState.DragGameObject:
            DragGameObjectHandler(); 
            break;


        case InputControllerState.TryCreateBuildingMode:
            TryCreateBuildingModeHandler(); 
            break;
        }
    }
    

	// Построение зданий --- не RTS ли это часом?

	/**
     * Мы в режиме попытки выбора места рождения здания?
     * */
	private bool IsCreateBuildingMode() {
		// Returns false when there is no local player.
		bool result = false;
		Player player = BattleControllers.GetPlayersController().GetLocalPlayer();

		if (player != null) {
			result = (player.IsTryingCreateBuilding());
		}		

		return result;
	}

    
	/**
     * Переместить размещаемое здание в точку под курсором
     * ignoreUI --- если нужно рассчитать позицию без учета ui
     *            обычно тут true
     * */

	public void ForceDragGameObject(bool ignoreUI = false) {

        // ignoreUI picks the raw pointer position; otherwise the last position accepted by the
        // input controller is used, which may date from an earlier frame.
        Vector3 nGridPosition;
        if (ignoreUI) {
            nGridPosition = inputController.GetCurrentPosition();
        } else {
            nGridPosition = inputController.GetSafeCurrentPosition();
        }
		// The ground query takes normalized screen coordinates: on a 1920x1080 screen, the pointer
		// at (960, 540) becomes (0.5, 0.5).
		nGridPosition.x = (nGridPosition.x / Screen.width);
		nGridPosition.y =  (nGridPosition.y / Screen.height);

		Vector3 terPosition = new Vector3();
		// When the point hits no ground, the building is left where it is.
		if (!rtsCamera.CalculatePositionOnGroundFromScreen(nGridPosition, out terPosition)) return;	
			 
		Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
		// Moves a building only if the local player has one being placed, and calls
		// RecheckGrantedCreationBuild on the player after every such move.
		BuildingObject building = player.GetFittingBuild();
		if (building != null) {
			building.SetObjectPosition(terPosition);
			player.RecheckGrantedCreationBuild();
		} 
	}	

	
	/**
     * Получить координаты клика на земле 
     * для создания здания например
     * */	
	public bool GetTerrainPositionFromNormalPosition(Vector3 in_coord, out Vector3 terrain_position) {
		bool result = false;
		// in_coord goes to the ground query unchanged, so it must already be in the normalized
		// form that ForceDragGameObject builds; when the result is false, terrain_position holds
		// whatever the query wrote.
		if (rtsCamera.CalculatePositionOnGroundFromScreen(in_coord, out terrain_position)) {
			result = true;
		}
		return result;	
	}

	private void TryCreateBuildingModeHandler() {

		// The drag update or end message is raised first, and then the placed building is moved to
		// the pointer, so listeners and the building both see this frame's position.
		DragGameObjectHandler();
        
//дубль. может и не столь дорого
		ForceDragGameObject();

	}
		

	private void DragGameObjectHandler()  {
		// Drag messages carry the raw pointer position in pixels as a Vector2, dropping z.
		if (inputController.DragDetect()) {
			
			Vector3 newPosition = inputController.GetCurrentPosition();
	

			UpdateDragGameObjectMessage myMessage = new UpdateDragGameObjectMessage(new UnityEngine.Vector2(newPosition.x, newPosition.y));
			updateDragGameObjectObserver.RaiseEvent(myMessage);
		} else {
			// The end message is raised once, on the first frame the drag is no longer detected,
			// before the state drops back to Idle.
			Vector3 endPosition = inputController.GetCurrentPosition();
			
			EndDragGameObjectMessage myMessage = new EndDragGameObjectMessage(new UnityEngine.Vector2(endPosition.x, endPosition.y));
			endDragGameObjectObserver.RaiseEvent(myMessage);
		
			myState = InputControllerState.Idle;
		}
	}


    /**
     * Метод очень подозрительно выглядит 
     * и годится как виновник иногда опасного джиттера
     * юнитов при тачах
     * */
    public ObvoNexGameObject GetUnitUnderTouch() {
        // Hit-tests at the raw current pointer position, which for touch input is the last frame
        // with exactly one active finger.
        Vector3 inputPosition = inputController.GetCurrentPosition();
        return rtsCamera.GetSGOByHit(inputPosition, false);
    }


    public Vector3 GetTapPositionOnTerrain() {
        Vector3 oldVectorPosition = inputController.GetCurrentPosition();

        // z is forced to 0 before the terrain query.
        Vector3 inputPosition = new Vector3(oldVectorPosition.x, oldVectorPosition.y, 0.0f);

        return rtsCamera.getPointOnTerrain(inputPosition);
    }

	
	/**
    * Выбран в колоде существ для вкидывания
    * */
	private bool IsFittingUnitCard() {
		// Each of the three card checks returns false when there is no local player, and otherwise
		// compares the player's fitting card mode with one value.
		bool result = false;
		
		Player player = BattleControllers.GetPlayersController().GetLocalPlayer();

		if (player != null) {
			result = (player.GetFittingCardMode() == Player.HEFittingCardMode.Unit);
		}		

		return result;
	}

	/**
	* Выбран в колоде город
	* */
	private bool IsFittingZoneCard() {
		bool result = false;
		
		Player player = BattleControllers.GetPlayersController().GetLocalPlayer();

		if (player != null) {
			result = (player.GetFittingCardMode() == Player.HEFittingCardMode.Zone);
		}		

		return result;
	}

	/**
	* Колода с инструментами?
	* */
	private bool IsFittingPointCard() {
		bool result = false;
		
		Player player = BattleControllers.GetPlayersController().GetLocalPlayer();

		if (player != null) {
			result = (player.GetFittingCardMode() == Player.HEFittingCardMode.Point);
		}		

		return result;
	}

	/// <summary>
	/// Only one gesture is acted on per frame: the first detector that fires, checked in the order
	/// tap, drag, double tap, zoom, wins.
	/// </summary>
	private void IdleHandler() {
		if (inputController.TapDetect()) {

            if (IsFittingZoneCard()) {
                
			} else if (IsFittingPointCard() || IsCreateBuildingMode() || IsFittingUnitCard()) {
            } else {

                 bool isRectSelecter = false;
                 // The HUD check applies only when the HUD controller is a UIHUDController; with
                 // any other HUD, the tap falls through to a plain point selection.
                 UIHUDController hudC = BattleControllers.GetHudController() as UIHUDController;
                 if (hudC) {
                     isRectSelecter = hudC.IsRectSelecter();
                 }

                 // In rectangle-selection HUD mode, the tap calls InverSelectionOnPoint at the tap
                 // point; otherwise a zero-size start, process and stop at the tap point selects
                 // there.
                 if (isRectSelecter) {
                    rtsCamera.InverSelectionOnPoint(inputController.GetCurrentPosition());
                } else {
                    bool onlyMySelection = IsFittingUnitCard();

                    rtsCamera.startSelection(inputController.GetCurrentPosition());
                    rtsCamera.processSelection(inputController.GetCurrentPosition());
                    rtsCamera.stopSelection(onlyMySelection);
                }              
            }
        } else if (inputController.DragDetect()) {
			bool camraMoveAllow = true;

            Vector3 startPosition = inputController.GetStartPosition();
            // The hit test uses the drag's start position, not the current one, so a drag that
            // begins on an object is recognized even after the pointer has left it.
            ObvoNexGameObject simpleGameObject = rtsCamera.GetSGOByHit(startPosition, true);
            
            if (simpleGameObject != null) {
                Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
                if (player != null) {
                    Player simpleGameObjectPlayer = simpleGameObject.GetOwner();
                    // Only objects whose owner id equals the local player's id are offered for
                    // dragging; a drag started on any other object becomes a camera move.
                    if (simpleGameObjectPlayer.GetId() == player.GetId()) {
                        BeginDragGameObjectMessage myMessage = new BeginDragGameObjectMessage(simpleGameObject, new UnityEngine.Vector2(startPosition.x, startPosition.y));
                        beginDragGameObjectObserver.RaiseEvent(myMessage);
                        
                        // Without a grant from a subscriber, the gesture becomes a camera move.
                        if (myMessage.DragObjectGranted) {
                            myState = InputControllerState.DragGameObject;
                            camraMoveAllow = false;
                        } else {
                            camraMoveAllow = true;
                        }
                    }
                }
            }

            // This check runs after the ownership test, so while the local player's card is
            // working, the state stays Idle and the camera does not move, even if a listener has
            // just granted a drag.
            if (BattleControllers.GetPlayersController().GetLocalPlayer().IsCardWorking()) {
                camraMoveAllow = false;
                myState = InputControllerState.Idle;
            }
			
			if (camraMoveAllow) {
			    myState = InputControllerState.MoveCamera;
			}

        } else if (inputController.DoubleTapDetect()) {
			// A double tap while a zone card is selected applies that card.
			if (IsFittingZoneCard()) {
				Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
				if (player != null) {
					player.ApplyZoneCard();
				}		

			} else {
			
	            Vector3 position = inputController.GetCurrentPosition();
	            ObvoNexGameObject simpleGameObject = rtsCamera.GetSGOByHit(position, false);

	            if (simpleGameObject != null) {
	                Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
	                if (player != null) {				
	                    Player simpleGameObjectPlayer = simpleGameObject.GetOwner();

						if (simpleGameObjectPlayer.GetId() != player.GetId()) {
							List<ObvoNexGameObject> selectedUnits = player.GetSelectedUnits();
						}
	                }
				}
            }
        } else if (inputController.ZoomDetect()) {
            // The first zoom frame is applied right away, and ZoomMode then keeps applying it
            // until zoom ends.
            rtsCamera.zoomCamera(inputController.ConvergenceDetect());
            myState = InputControllerState.ZoomMode;
        }
    }

    /**
     * Отдать приказ собранным юнитам нахуйцелевой объект,
     * учитывая что одного из них нужно отправить на захват
     * */
    private void SetTargetForSelectedUnits(ObvoNexGameObject target) {
    
        // A capturable target goes to just one unit, which the units controller picks from the
        // selection using the target's simulation position. Any other target, including null, is
        // given to every selected entry that is a Unit.
        Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
        List<ObvoNexGameObject> selectedUnits = player.GetSelectedUnits();
        if ((target != null) && (target.IsCanCapture())) {
            ObvoNexGameObject simCaptureUnit = BattleControllers.GetUnitsController().GetCaptureUnitFromGroup(selectedUnits, target.GetSimulationPosition());
            Unit captureUnit = simCaptureUnit as Unit;
            if (captureUnit != null) {
                player.SetTargetForUnit(captureUnit, target);
            }
        } else {
            foreach (ObvoNexGameObject ho in selectedUnits) {
                Unit unit = ho as Unit;
                if (unit != null) {
                    player.SetTargetForUnit(unit, target);
                }
            }
        }
    }

    /**
     * AI contoller support
     * */
	public void Lock () {
		// Update ignores input from the next frame on, independently of the battle-wide lock.
		isLocked = true;
	}
	public void UnLock () {
		// Input resumes on the next frame with a reset of the input controller, unless the
		// battle-wide lock is still on.
		isLocked = false; 
	}

    /**
     * IGUI lock support
     * */
    public void TryBlocUIInput () {
        // Only raises the observer; what blocking means is up to its subscribers.
        UIInputBlockObserver.RaiseEvent(true);
    }

    public void TryDeblocUIInput () {
        UIInputBlockObserver.RaiseEvent(false);
    }

    /// <summary>
    /// Builds one line each for the raw pointer, the last accepted pointer, the pointer divided by
    /// screen size (for example, (960, 540) on 1920x1080 reads as x 0.5, y 0.5), and the terrain
    /// point, plus a line for the object under the pointer.
    /// </summary>
    public string GetDebugInfo () {
        string result = string.Empty;

        Vector3 cp0 = inputController.GetCurrentPosition();

        Vector3 cp1 = cp0;
        Vector3 safeCP = inputController.GetSafeCurrentPosition();
        Vector3 terPos = GetTapPositionOnTerrain();

        ObvoNexGameObject sgo = GetUnitUnderTouch();

        cp1.x = (cp1.x / Screen.width);
        cp1.y = (cp1.y / Screen.height);

        result = "currentPosition: " + cp0.ToString() + "\n";
        result += "safePosition: " + safeCP.ToString() + "\n";
        result += "ScreenPosition: " + cp1.ToString() + "\n";
        result += "terrainPosition: " + terPos.ToString() + "\n";

        if (sgo != null) {
            result += "SGO: " + sgo.ToString() + " pos: " + sgo.GetObjectPosition().ToString();
        } else {
            result += "SGO: null";
        }
       
        return result;
    }

} // class HCInputController
