/*
 * Marker component that UITutorialTip finds among its children and uses as the screen shield.
 */
using UnityEngine;

public class UITutorialScreenShield : MonoBehaviour
{
    void Start()
    {
 
    }
    
    void Update()
    {
    }
}
