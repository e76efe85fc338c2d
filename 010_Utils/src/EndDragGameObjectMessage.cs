using UnityEngine;

/// <summary>
/// Carries only the screen position where dragging ends.
/// </summary>
public class EndDragGameObjectMessage {

    //Screen Space Position
    private Vector2 myScreenPosition = Vector2.zero;


    public EndDragGameObjectMessage(Vector2 screenPosition) {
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
