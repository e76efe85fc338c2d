/// <summary>
/// Markers begin hidden together with all their children; nothing here shows them again.
/// </summary>
public class MapMarkerBase : UnityEngine.MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		//hide at start
		GameObjectUtils.SetVisibleRecursively(this.gameObject, false);		
	}
	
	// Update is called once per frame
	void Update()
	{		
	}
}
