public class SpawnPointMarker : BuildingObject
{
	#region Unity methods
	
	// Update is called once per frame
	void Update()
	{
	}
	#endregion

	#region Monobehaviour functions
	
	/// <summary>
	/// Only forwards to the base fixed update.
	/// </summary>
	public override void MyFixedUpdate()
	{
		base.MyFixedUpdate();
	}
	#endregion
}
