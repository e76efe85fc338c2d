using UnityEngine;


/// <summary>
/// Carries the object to drag and the screen position where the drag starts.
/// </summary>
public class BeginDragGameObjectMessage
{
    //Screen Space Position
    private Vector2 myScreenPosition = Vector2.zero;
    //ObvoNexGameObject for drag
    private ObvoNexGameObject mySimpleGameObject;

    //Flag to grant starting for drag
    private bool dragObjectGranted;

    /// <summary>
    /// Начальная информация об объекте и его состоянии 
    /// который собирается таскать
    /// </summary>
    public BeginDragGameObjectMessage(ObvoNexGameObject targetDrag, Vector2 screenPosition) {
        mySimpleGameObject = targetDrag;
        myScreenPosition = screenPosition;
        // Always starts as false, so a drag is granted only if a handler sets the flag.
        DragObjectGranted = false;
    }

    public bool DragObjectGranted {
        get {
            return dragObjectGranted;
        }
        set {
            dragObjectGranted = value;
        }
    }

    ///Начальная информация об объекте и его состоянии 
    ///который собирается таскать
    public ObvoNexGameObject DraggedGameObject {
        get {
            return mySimpleGameObject;
        }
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
