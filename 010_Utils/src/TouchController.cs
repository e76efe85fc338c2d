/*
 * Turns Unity touch input into the tap, double tap, drag and pinch queries of BaseInputController
 * by tracking up to five touches in fixed finger slots. Update is called once per frame before any
 * query and rebuilds the slots from Input.touches. A new touch takes the first free slot, later
 * phases are matched to a slot by fingerId, and an ended slot is freed at the start of the next
 * update. Pointer positions advance only on frames with exactly one active touch. A single tap is
 * reported only after a double-tap window passes without a second touch, and each query needs
 * exactly one qualifying slot, or two for pinch.
 */
using UnityEngine;

public class TouchController : BaseInputController {
    private const int TOUCH_MAX_CNTR = 5;

    /// <summary>
    /// Seconds that a released, unmoved touch waits for a new touch in the same slot; a new touch
    /// within this time is a double tap, and otherwise the first touch becomes a single tap.
    /// </summary>
    private const float TIMEOUT_FOR_DOUBLETAP_DETECT = 0.3f;
    /// <summary>
    /// Pixels a touch must travel from its start before it counts as a move (long_move) for drags
    /// and pinches.
    /// </summary>
    private const float TEMP_FAKE_VALUE_TOLERANCE = 5.0f; // need for real device testing

    /// <summary>
    /// Scales the change in pinch distance: fingers moving 50 pixels further apart give a zoom of
    /// 10.
    /// </summary>
    private const float TOUCH_ZOOM_MULTIPLIER = 0.2f;

    /// <summary>
    /// One tracked touch. captured marks the slot as used by finger_id. long_move stays set from
    /// the first move past the tolerance until the slot is freed. check_double_tap and
    /// timer_for_dbt_detect hold the pending double-tap window. updated, tap_detected and
    /// double_tap_detect are cleared at the start of every update, so they describe the current
    /// frame only.
    /// </summary>
    private struct MyFingerDesc {
        public int finger_id;
        public bool captured;     		// Is this finger currently captured?
        public Vector2 start_pos;
        public Vector2 current_pos;
        public Vector2 previous_position;
        public Vector2 delta_pos;
        public MyFingerState finger_state; // Current tap state of the finger.             
        public bool long_move;
        public bool double_tap_detect;
        public bool updated;
        public bool tap_detected;
        public bool check_double_tap;
        public float timer_for_dbt_detect;
    }

    private enum MyFingerState {
        IdleFinger,
        StartPressFinger,
        MoveFinger,
        EndPressFinger,
    }

    // members
    Vector3 prevPointerPosition;
    Vector3 currentPointerPosition;
    /// <summary>
    /// Updated only on single-touch frames whose position ActualizePosition accepts.
    /// </summary>
    Vector3 safeCurrentPointerPosition; // need for double tap inputs (exceptions GUI elements)

    Vector3 deltaPointer;

    private MyFingerDesc[] Fingers = new MyFingerDesc[TOUCH_MAX_CNTR];

    /// <summary>
    /// Result of ActualizePosition on the last frame with exactly one active touch; TapDetect
    /// reports nothing while it is false.
    /// </summary>
    private bool safeTouchDetect;

    public TouchController() {
        prevPointerPosition = Vector3.zero;
        currentPointerPosition = Vector3.zero;
        safeCurrentPointerPosition = Vector3.zero;

        safeTouchDetect = false;
    }


    public override void Update() {
        base.Update();

        // An active IMGUI control sets the blocker; it is cleared only on a frame with no touches
        // at all, so the block lasts until every finger is lifted.
        if (GUIUtility.hotControl != 0) {
            InputBlocker = true;
        }

        FingerUpdate();

        if (Input.touchCount == 0) {
            InputBlocker = false;
        }
    }

	private void FingerUpdate() {
        Vector3 gestureCurrentPosition = Vector3.zero;
        int CountCapturedFingers = 0;
        
        // For each finger, update the tap detection.
        for (int i = 0; i < Fingers.Length; i++) {

            // Slots whose touch ended on the previous update are freed here, one update later, so
            // queries on the ending frame still see the finger in its EndPressFinger state.
            if (Fingers[i].finger_state == MyFingerState.EndPressFinger && (Fingers[i].captured == true)) {
                Fingers[i].captured = false;
                Fingers[i].long_move = false;
            }

            // Per-frame flags are cleared before this frame's touches set them again.
            Fingers[i].updated = false;
            Fingers[i].tap_detected = false;
            Fingers[i].double_tap_detect = false;
        }

        // For each touch...
        for (int i=0; i < Input.touchCount; ++i) {
            //  It's necessary to count only active touch
            if ((Input.touches[i].phase != TouchPhase.Ended) && (Input.touches[i].phase != TouchPhase.Canceled)) {
                // With several active touches, the last one in Input.touches is kept, but that
                // position is used only when exactly one touch is active.
                gestureCurrentPosition = Input.touches[i].position;
                CountCapturedFingers ++;
            }

            bool bestart = false;
            // If this is the start of the touch, try to grab a finger.
            if (!bestart)  {
                // A new touch takes the first free slot, and with all five slots in use it is
                // ignored; a pending double-tap window on the slot it takes makes this press a
                // double tap.
                if (Input.touches[i].phase == TouchPhase.Began) {
                    for (int j = 0; j < Fingers.Length; j++) {
                        if (!bestart)  { 
                            if (Fingers[j].captured == false) {
                                Fingers[j].captured = true;
                                Fingers[j].finger_id = Input.touches[i].fingerId;
                                Fingers[j].start_pos = Input.touches[i].position;
                                Fingers[j].previous_position = Fingers[j].start_pos;
                                Fingers[j].current_pos = Fingers[j].start_pos;
                                Fingers[j].updated = true;
                                Fingers[j].finger_state = MyFingerState.StartPressFinger;                            

                                bestart = true;

                                if (Fingers[j].check_double_tap == true) {
                                    Fingers[j].double_tap_detect = true;
                                }
                            }
                        }
                    }

                    // Setting bestart after the loop keeps a Began touch out of the end and move
                    // branches, even when no slot was free.
                    bestart = true;
                }
            }

            // Otherwise compare the touch with the finger it belongs to.
            if (!bestart) {
                // End and cancel are matched to their slot by fingerId; touches with no matching
                // slot are ignored.
                if ((Input.touches[i].phase == TouchPhase.Canceled) || 
               		(Input.touches[i].phase == TouchPhase.Ended)) {
                    for (int j = 0; j < Fingers.Length; j++) {
                        if (!bestart) {
                            if ((Fingers[j].captured == true) && 
                       	    (Fingers[j].finger_id == Input.touches[i].fingerId)) {                    
                                Fingers[j].captured = true;
                                Fingers[j].previous_position = Fingers[j].current_pos;
                                Fingers[j].current_pos = Input.touches[i].position;
                                Fingers[j].updated = true;
                                Fingers[j].finger_state = MyFingerState.EndPressFinger;
                                Fingers[j].delta_pos = Input.touches[i].deltaPosition;  
                                
                                deltaPointer = Fingers[j].delta_pos;
                                  
                                // A touch that never moved past the tolerance, has no window
                                // pending, and has a tapCount below 2 opens a 0.3 s double-tap
                                // window.
                                if ((Fingers[j].long_move == false) && (!Fingers[j].check_double_tap) && (Input.touches[i].tapCount < 2)) {
                                	Fingers[j].check_double_tap = true;
                                	Fingers[j].timer_for_dbt_detect = TIMEOUT_FOR_DOUBLETAP_DETECT;                                	
                                }

                                bestart = true;
                            }
                        }
                    }
                    
                    bestart = true;
                }
            }
            
            // Otherwise, update the finger with our finger.
            if (!bestart) {
                // Moved and Stationary both update the slot, and any such frame closes a pending
                // double-tap window on it.
                if ((Input.touches[i].phase == TouchPhase.Moved) || (Input.touches[i].phase == TouchPhase.Stationary)) {
                    for (int j = 0; j < Fingers.Length; j++)  {
                        if (!bestart) {
                            if (Fingers[j].captured == true &&
                            	(Fingers[j].finger_id == Input.touches[i].fingerId)) {
                                Fingers[j].previous_position = Fingers[j].current_pos;
                                Fingers[j].current_pos = Input.touches[i].position;
                                Fingers[j].updated = true;
                                Fingers[j].finger_state = MyFingerState.MoveFinger;
                                Fingers[j].delta_pos = Input.touches[i].deltaPosition;

                                Vector2 detectOffset = Fingers[j].current_pos - Fingers[j].start_pos;
                                                                
                                deltaPointer = Fingers[j].delta_pos;
                                
                                // long_move is measured from the start position, not per frame: a
                                // finger 3 px and then 6 px from its start sets it on the second
                                // frame, and it then stays set.
                                if (detectOffset.magnitude >= TEMP_FAKE_VALUE_TOLERANCE) {
                                    Fingers[j].long_move = true;
                                }

								Fingers[j].check_double_tap = false;

                            	bestart = true;
                            }
                        }
                    }

                    bestart = true;
                }
            }
        }

        // With no active touch or with two or more, the pointer positions stay at their last
        // single-touch values.
        if (CountCapturedFingers == 1) {
            prevPointerPosition = currentPointerPosition;
            currentPointerPosition = gestureCurrentPosition;
        
            safeTouchDetect = ActualizePosition(currentPointerPosition);
            if (safeTouchDetect) {
                safeCurrentPointerPosition = currentPointerPosition;
            }
        }

        // With more than one touch, every pending double-tap window is cancelled, so those windows
        // never turn into single taps.
        if (Input.touchCount > 1) {
        	ResetDoubleTapTimers();
        } else {
        	UpdateDoubleTapTimers();        
        }
    }

    private void ResetDoubleTapTimers() {
    	for (int j = 0; j < Fingers.Length; j++) {
    		Fingers[j].check_double_tap = false;
    	} 
    }

    /// <summary>
    /// Counts down open windows by frame time, and when one runs out, that slot reports
    /// tap_detected for this frame; at 60 frames per second, a 0.3 s window runs out after about 18
    /// frames. A double tap on the slot closes the window instead.
    /// </summary>
    private void UpdateDoubleTapTimers() {
    	for (int j = 0; j < Fingers.Length; j++) {

        	if (Fingers[j].double_tap_detect == true) {
        		Fingers[j].check_double_tap = false;
                Fingers[j].tap_detected = false;
        	}

    		if (Fingers[j].check_double_tap == true) {
    			Fingers[j].timer_for_dbt_detect -= Time.deltaTime;
    			if (Fingers[j].timer_for_dbt_detect <= 0.0f) {
    				Fingers[j].check_double_tap = false;
    				Fingers[j].tap_detected = true;
    			}	
    		}
    	} 
    } 

	/** 
	 * Generic method for Tap and doubleTap detection
	 * */
    private bool TapDetect(bool double_mode) {
        // Single taps also need the slot's position to be accepted, while double taps need only
        // the flag; either way, exactly one slot must qualify.
        bool result = false;

        if (safeTouchDetect) {
            int counter = 0;
            bool fingerStatePass = false;
            
            // First check if any finger is doing a single tap.
            for (int i = 0; i < Fingers.Length; i++) {

                if (double_mode) {
                    if (Fingers[i].double_tap_detect) {
                        counter ++;
                        fingerStatePass = true;
                    }

                    continue;
                }

                if (Fingers[i].tap_detected &&
                    ActualizePosition(Fingers[i].current_pos)) { 
                    counter ++;
                    fingerStatePass = true;
                }                
            }

            // Exactly one finger must be doing the tap
            if ((counter == 1) && fingerStatePass) {
                result = true;
            }
        }

        return result;
    }

    /**
     * Detect tap state for 0 finger (first finger)
     * */
    public override bool TapDetect() {
        return TapDetect(false);
    }
    
    /**
	 * Detect double tap state for 0 finger (first finger)
	 * */
    public override bool DoubleTapDetect() {
        return TapDetect(true);
    }

    /**
     * Updated 25.02.13 multitap fixed
	 * */
    public override bool DragDetect() {
        // A drag is exactly one captured, moving slot past the move tolerance at an accepted
        // position; a second such finger makes this false.
        bool result = false;
        int counter = 0;
        bool fingerStatePass = false;

        for (int i = 0; i < Fingers.Length; i++) {
            if (Fingers[i].captured && 
                Fingers[i].finger_state == MyFingerState.MoveFinger &&             
            	Fingers[i].long_move == true &&
           	    ActualizePosition(Fingers[i].current_pos)) {
                counter ++;
                fingerStatePass = true;
            }
        }

        if ((counter == 1) && fingerStatePass) {
            result = true;
        }

        return result;
    }

    /**
     * DETECT TWO FINGERS. Not singleMove.
     * For TouchController: detect two fingers
	 * */
    public override bool ZoomDetect() {  
        // Two captured slots at accepted positions count as a zoom whether or not they move; any
        // other count gives false.
        int counter = 0;
        for (int i = 0; i < Fingers.Length; i++) {
            if (Fingers[i].captured &&
            	ActualizePosition(Fingers[i].current_pos)) {
                counter ++;
            }
        }

        return (counter == 2);
    }

    /**
     * Detect convergence. Not singleMove.
     * For MouseController: go to zoomChecker
	 * */
    public override float ConvergenceDetect() {
        // Returns the change in distance between the two qualifying moving fingers since their
        // previous positions. Fingers 100 px apart before and 150 px apart now give (150 - 100) *
        // 0.2 = 10. Pinching in gives a negative value, and any count other than two gives 0.
        float factor = 0.0f;
        int counter = 0;
        bool fingerStatePass = false;
        
        Vector2 newpos0 = Vector2.zero;
        Vector2 prevpos0 = Vector2.zero;
        
        Vector2 newpos1 = Vector2.zero;
        Vector2 prevpos1 = Vector2.zero;
        
        for (int i = 0; i < Fingers.Length; i++) {
            if (Fingers[i].captured && 
                Fingers[i].finger_state == MyFingerState.MoveFinger &&             
           	    (Fingers[i].long_move == true) &&
           	    ActualizePosition(Fingers[i].current_pos)) {
                counter ++;
                fingerStatePass = true;

                if (counter == 1) {
                    newpos0 = Fingers[i].current_pos;
                    prevpos0 = Fingers[i].previous_position;
                } else if (counter == 2) {
                    newpos1 = Fingers[i].current_pos;
                    prevpos1 = Fingers[i].previous_position;
                }
            }
        }

        if ((counter == 2) && fingerStatePass) {
            Vector3 newDelta = prevpos1 - prevpos0;
            factor = (newpos1 - newpos0).magnitude - newDelta.magnitude;
        }

        return factor * TOUCH_ZOOM_MULTIPLIER;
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
     * Get Safe CurrentPosition
    **/
    public override Vector3 GetSafeCurrentPosition() {
        return safeCurrentPointerPosition;
    }

    /**
     * Get delta-offset between frames
    **/
    public override Vector3 GetOffset() {
        return deltaPointer;
    }

    /// <summary>
    /// Returns the start position of the one slot marked long_move; with no such slot or with
    /// several, it falls back to the current pointer position.
    /// </summary>
    public override Vector3 GetStartPosition() {
        Vector3 startPosition = Vector3.zero;
        
        int counter = 0;
        
        for (int i = 0; i < Fingers.Length; i++) {
            if (Fingers[i].long_move == true) {
                counter ++;
                startPosition = Fingers[i].start_pos;
            }
        }
        
        if (counter != 1) {
            startPosition = GetCurrentPosition();
        }
        
        return startPosition;
    }

    /// <summary>
    /// Zoom ends only when no slot is captured, which is one update after the last finger lifts.
    /// </summary>
    public override bool IsZoomOff() {
        bool result = true;
        
        for (int i = 0; i < Fingers.Length; i++) {
            if (Fingers[i].captured == true) {
                result = false;
            }
        }
        
        return result;
    }

    /// <summary>
    /// Frees all slots and cancels double-tap windows; finger ids, positions and tap flags are not
    /// touched here.
    /// </summary>
    public override void Reset() {
        for (int i = 0; i < Fingers.Length; i++) {
            Fingers[i].captured = false;
            Fingers[i].finger_state = MyFingerState.IdleFinger;
            Fingers[i].check_double_tap = false;
            Fingers[i].long_move = false;

            Fingers[i].updated = false;
        }
    }
}
