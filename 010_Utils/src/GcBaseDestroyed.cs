using UnityEngine;

/// <summary>
/// Represent base class that is designed 
/// to implement the functionality portion
/// of the system.
/// </summary>
/// <ingroup WinConditions
[System.Serializable]
public class GCBaseDestroyed
{
    /// <summary>
    /// A serialized count; Start and Update here are not Unity callbacks because the class is not a
    /// MonoBehaviour.
    /// </summary>
    public int _GCBaseDestroyed; //Количество уничтоженных

    void Start()
	{
    }
    void Update()
    {
    }
}
