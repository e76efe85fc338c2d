using UnityEngine;


/// <summary>
/// Carries only the current screen position during a drag.
/// </summary>
public class UpdateDragGameObjectMessage {

    //Screen Space Position
    private Vector2 myScreenPosition = Vector2.zero;


    public UpdateDragGameObjectMessage(Vector2 screenPosition) {
        myScreenPosition = screenPosition;
    }

    /// <summary>
    /// Текущие координаты объекта в экранной системе координат.
    /// </summary>
    public Vector2 ScreenPosition {
        get {
            return myScreenPosition;
        }
    }
}
