/*
 * Marks this GameObject and each direct child DontDestroyOnLoad in Start, so they persist across
 * scene loads.
 */
using UnityEngine;


[DisallowMultipleComponent]
public class GameObjectSaver : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        for (int i = 0; i < transform.childCount; i++)
        {
            DontDestroyOnLoad(transform.GetChild(i).gameObject);
        }
    }
}
