/// <summary>
/// Keeps the base behavior of hiding the marker at start.
/// </summary>
public class LevelMarker : MapMarkerBase
{
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
