/*
 * Turns Unity mouse input into the tap, double tap, drag and zoom queries of BaseInputController.
 * Update must run once per frame before any query: it samples the pointer and scroll wheel and
 * advances a small state machine for each of the three buttons. The detect methods read only the
 * left button's state as it stands after that update. Release and Pressed each last for exactly
 * one frame of queries, so each click or double click is reported once. Zoom comes only from the
 * scroll wheel.
 */
using UnityEngine;

public class MouseController : BaseInputController {
    /// <summary>
    /// Unity's mouse button indices, which also index mouseButtons.
    /// </summary>
    public static int MOUSE_LEFT_BUTTON_ID = 0;
    public static int MOUSE_RIGHT_BUTTON_ID = 1;
    public static int MOUSE_MIDDLE_BUTTON_ID = 2;

    private const int MOUSE_BUTTONS_MAX_CNTR = 3;

    /// <summary>
    /// Seconds after a release in which a new press counts as the second click of a double click;
    /// once this time passes, the release is reported as a single tap.
    /// </summary>
    private const float TIMEOUT_FOR_STATE_DETECT = 0.1f;
    /// <summary>
    /// A button held longer than this many seconds turns into a drag even without moving.
    /// </summary>
    private const float MOVE_DETECT_TIME = 0.5f;
    /// <summary>
    /// Pointer movement in pixels per frame above which a held button turns into a drag.
    /// </summary>
    private const float MOVE_DETECT_MAGNITUDE = 2.0f;
    /// <summary>
    /// Scales the scroll-wheel axis: an axis value of 0.1 gives a zoom amount of 2.
    /// </summary>
    private const float ZOOM_MULTIPLIER_MODIFICATOR = 20.0f;

    // internal tools typedefs
    private struct MyMouseButtonDesc {
        /// <summary>
        /// Per-button bookkeeping. pressed tracks whether the press is still down, the two timers
        /// count seconds since the last press and release, and double_click_detect marks the
        /// current press as a second click or a finished drag.
        /// </summary>
        public bool pressed;
        public float delta_time_pressed;
        public float delta_time_released;
        public MyMouseButtonState button_state;
        public bool double_click_detect;
    }
    
    /// <summary>
    /// Idle goes to Pressed on button down, Pressed to Hold (or Release) on the next frame, Hold to
    /// Move for a drag or to Release after the double-click window, and Release back to Idle one
    /// frame later.
    /// </summary>
    private enum MyMouseButtonState {
        Idle,
        Pressed,
        Hold,
        Move,
        Release
    }

    // members
    private Vector3 prevPointerPosition;
    private Vector3 currentPointerPosition;
    /// <summary>
    /// Updated only on frames where ActualizePosition accepts the pointer, so otherwise it keeps
    /// the last accepted position.
    /// </summary>
    private Vector3 safeCurrentPointerPosition; // used for ui input

    private Vector3 deltaPointer;
    private Vector3 startPosition;

    private float zoomOffset;
    
    private MyMouseButtonDesc[] mouseButtons = new MyMouseButtonDesc[MOUSE_BUTTONS_MAX_CNTR];

    public MouseController() {
        prevPointerPosition = Vector3.zero;
        currentPointerPosition = Vector3.zero;
        deltaPointer = Vector3.zero;

        safeCurrentPointerPosition = Vector3.zero;
        startPosition = Vector3.zero;
        
        // double_click_detect is not set here and starts as false by default.
        for (int i = 0; i < MOUSE_BUTTONS_MAX_CNTR; i++) {
            mouseButtons[i].button_state = MyMouseButtonState.Idle;
            mouseButtons[i].pressed = false;
            mouseButtons[i].delta_time_pressed = 0.0f;
            mouseButtons[i].delta_time_released = 0.0f;
        }
    }
    
    public override void Update() {
        base.Update();

        // Recomputed every frame, so ZoomDetect is true only on frames with scroll movement.
        zoomOffset = Input.GetAxis("Mouse ScrollWheel") * ZOOM_MULTIPLIER_MODIFICATOR;

        bool mousePositionInMyBox = false;

        prevPointerPosition = currentPointerPosition;
        currentPointerPosition = Input.mousePosition;

        deltaPointer = currentPointerPosition - prevPointerPosition;

        // A press starts only when the pointer is accepted on that frame, so clicks outside the
        // accepted area never leave Idle.
        if (ActualizePosition(currentPointerPosition)) {
            safeCurrentPointerPosition = currentPointerPosition;
            mousePositionInMyBox = true;
        } 

        // While InputBlocker is set, the button machines and timers are frozen; once no button is
        // held, the blocker is cleared and any button still marked pressed is returned to Idle.
        if (InputBlocker) {
            bool checkUnblocker = Input.GetMouseButton(MOUSE_RIGHT_BUTTON_ID) ||
                                  Input.GetMouseButton(MOUSE_MIDDLE_BUTTON_ID) ||
                                  Input.GetMouseButton(MOUSE_LEFT_BUTTON_ID);
            if (!checkUnblocker) {
                InputBlocker = false;
                for (int i = 0; i < MOUSE_BUTTONS_MAX_CNTR; i++) {
                    if (mouseButtons[i].pressed) {
                        mouseButtons[i].button_state = MyMouseButtonState.Idle;
                        mouseButtons[i].pressed = false;
                    }
                }
            }
            return;
        }
        
        for (int i = 0; i < MOUSE_BUTTONS_MAX_CNTR; i++) {
            // Both timers run every frame for every button and are zeroed at the relevant
            // transitions.
            mouseButtons[i].delta_time_pressed += Time.deltaTime;
            mouseButtons[i].delta_time_released += Time.deltaTime;


            MyMouseButtonState myCurButtonState = mouseButtons[i].button_state;
            switch (myCurButtonState) {
            case MyMouseButtonState.Idle:                
                if (Input.GetMouseButtonDown(i) && mousePositionInMyBox) {
                    mouseButtons[i].double_click_detect = false;

                    mouseButtons[i].button_state = MyMouseButtonState.Pressed;
                    mouseButtons[i].pressed = true;
                    mouseButtons[i].delta_time_pressed = 0.0f;
                }
                break;
                
            // If the button is already up one frame after the press, the click skips holding: a
            // second click goes straight to Release, and a first click goes to Hold with pressed
            // false to wait for a possible second click.
            case MyMouseButtonState.Pressed:           
                if (Input.GetMouseButton(i)) {
                    mouseButtons[i].button_state = MyMouseButtonState.Hold;
                    mouseButtons[i].delta_time_released = 0.0f;
                    mouseButtons[i].pressed = true;

                    if (MOUSE_LEFT_BUTTON_ID == i) {
                        // The drag origin returned by GetStartPosition is taken one frame after
                        // the left press, from the pointer position on that frame.
                        startPosition = currentPointerPosition;
                    }
                } else {
                    mouseButtons[i].button_state = mouseButtons[i].double_click_detect ? MyMouseButtonState.Release : MyMouseButtonState.Hold;
                    mouseButtons[i].delta_time_released = 0.0f;
                    mouseButtons[i].pressed = false;
                }
                break;
                
            case MyMouseButtonState.Hold:
                // Releasing a first click leaves the button in Hold with pressed false and its
                // release timer zeroed; releasing a second click goes to Release.
                if (Input.GetMouseButtonUp(i)) {
                    if (mouseButtons[i].double_click_detect) {
                        mouseButtons[i].button_state = MyMouseButtonState.Release;
                    } else {
                        mouseButtons[i].delta_time_released = 0.0f;
                        mouseButtons[i].pressed = false;
                    }
                } else if (mouseButtons[i].pressed == false) {
                    // Within 0.1 s of the release, a new press makes this a double click (Pressed
                    // with double_click_detect set). Once 0.1 s pass without one, Release is
                    // entered with double_click_detect false, which TapDetect reports as a single
                    // tap.
                    if (mouseButtons[i].delta_time_released < TIMEOUT_FOR_STATE_DETECT) {
                        if (Input.GetMouseButtonDown(i)) {
                            if (mouseButtons[i].double_click_detect == false) {
                                mouseButtons[i].button_state = MyMouseButtonState.Pressed;
                                mouseButtons[i].double_click_detect = true;                              
                            }
                        }
                    } else {
                        mouseButtons[i].button_state = MyMouseButtonState.Release;
                    }
                } else if (mouseButtons[i].delta_time_pressed > MOVE_DETECT_TIME) {
                    mouseButtons[i].button_state = MyMouseButtonState.Move;
                } else if (deltaPointer.magnitude > MOVE_DETECT_MAGNITUDE) {
                    mouseButtons[i].button_state = MyMouseButtonState.Move;
                }
                break;

            case MyMouseButtonState.Move:
                if (Input.GetMouseButtonUp(i)) {
                    // Marking the drag like a second click hides the following Release from
                    // TapDetect, so ending a drag never counts as a tap.
                    mouseButtons[i].double_click_detect = true;
                    mouseButtons[i].button_state = MyMouseButtonState.Release;
                }
                break;

            case MyMouseButtonState.Release:
                mouseButtons[i].pressed = false;
                mouseButtons[i].button_state = MyMouseButtonState.Idle;
                break;
            }
        }
    }

    /**
     * Detect tap state for 0 button (left button)
     * */
    public override bool TapDetect() {
        // True only on the one frame the left button sits in Release after a single click, at
        // least 0.1 s after it went up.
        bool result = false;
        if (mouseButtons[MOUSE_LEFT_BUTTON_ID].button_state == MyMouseButtonState.Release) {
            if (mouseButtons[MOUSE_LEFT_BUTTON_ID].double_click_detect == false) {
                result = true;
            }
        }

        return result;
    }

    /**
	 * Detect double tap state for 0 button (left button)
	 * */  
    public override bool DoubleTapDetect() {
        bool result = false;
        // True on the frame the second press of a double click is registered.
        if (mouseButtons[MOUSE_LEFT_BUTTON_ID].button_state == MyMouseButtonState.Pressed) {
            if (mouseButtons[MOUSE_LEFT_BUTTON_ID].double_click_detect == true) {
                result = true;
            }    
        }

        return result;
    }

    /**
	 * Detect drag (m.b. move-single finger?) for TouchController
     * and strongly drag for MouseController (0 button (left button))
	 * */
    public override bool DragDetect() {
        // True on every frame from the drag threshold until the left button is released.
        return (mouseButtons[MOUSE_LEFT_BUTTON_ID].button_state == MyMouseButtonState.Move);
    }

    /**
	 * Detect convergence. Not singleMove.
     * For MouseController: go to ZoomMode.
	 * */
    public override float ConvergenceDetect() {
        return zoomOffset;
    }

    /**
     * Detect mash
     * */
    public override bool ZoomDetect() {
        // Any scroll on this frame counts as a zoom gesture.
        return (ConvergenceDetect() != 0.0f);
    }

    /**
     * Get delta-offset between frames for current point
    **/
    public override Vector3 GetOffset() {
        return deltaPointer;
    }

    /**
     * Get current position for current point
    **/
    public override Vector3 GetCurrentPosition() {
        return currentPointerPosition;
    }

    /**
     * Get previous position for current (each?!) point
    **/
    public override Vector3 GetPrevPosition() {
        return prevPointerPosition;
    }

    /**
     * Get last safe position for tap access
    **/
    public override Vector3 GetSafeCurrentPosition() {
        return safeCurrentPointerPosition;
    }

    /// <summary>
    /// The pointer position recorded one frame after the latest left-button press that was still
    /// held at that point.
    /// </summary>
    public override Vector3 GetStartPosition() {
        return startPosition;
    }
}
