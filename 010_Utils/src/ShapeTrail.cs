using UnityEngine;

/// <summary>
/// base trail object class
/// </summary>
public class ShapeTrail : MonoBehaviour
{
	/// <summary>
	/// Dependent game object
	/// </summary>
	protected ObvoNexGameObject myGameObject;

	/// <summary>
	/// My transform object. Filled inside MyStart()
	/// </summary>
	private Transform myTransform;

	/// <summary>
	/// If TRUE - then object is abandoned
	/// </summary>
	private bool abandoned;

	/// <summary>
	/// If TRUE - then objeck can be released to PCO
	/// </summary>
	protected bool canRelease;

	/// <summary>
	/// Pointer to Trail Controller
	/// </summary>
	protected TrailController trailController;

	/// <summary>
	/// SourceTrail link
	/// </summary>
	protected UnitTrail sourceTrail;

	/// <summary>
	/// Start is called at the first loop when all GameObjects will be created
	/// </summary>
	private void Start()
	{
		MyStart();
	}

	/// <summary>
	/// Starts up this instance
	/// </summary>
	public virtual void MyStart()
	{
		// Clears the owner on Start, so any SetDepend made earlier is lost.
		myGameObject = null;
		myTransform = gameObject.transform;
	}

	/// <summary>
	/// Update is called every frame, if the MonoBehaviour is enabled.
	/// </summary>
	private void Update()
	{
		MyUpdate();
	}

	/// <summary>
	/// Update all the DGO properties
	/// </summary>
	public virtual void MyUpdate()	{}

	/// <summary>
	/// Initialize object with TrailController
	/// </summary>
	public virtual void Init(TrailController _trailController)
	{
		trailController = _trailController;
	}

	/// <summary>
	/// Set own dependent Game Object
	/// </summary>
	public void SetDepend(ObvoNexGameObject _sgo)
	{
		myGameObject = _sgo;
		// Setting an owner revives the shape even if it was abandoned before.
		abandoned = false;
	}

	/// <summary>
	/// Link to trail without SGO
	/// </summary>
	/// <param name="_sourceTrail"></param>
	public void SetSourceTrail(UnitTrail _sourceTrail)
	{
		sourceTrail = _sourceTrail;
	}

	/// <summary>
	/// return link to trail without SGO
	/// </summary>
	public UnitTrail GetSourceTrail()
	{
		return sourceTrail;
	}

	/// <summary>
	/// Return own dependent Game Object
	/// </summary>
	public ObvoNexGameObject GetDepend()		{ return myGameObject; }

	/// <summary>
	/// Starting to work (show effects, etc.)
	/// </summary>
	public virtual void StartWorking()
	{
		abandoned = false;
	}

	/// <summary>
	/// If TRUE - the trail was abandoned
	/// </summary>
	public bool IsAbandoned()	{ return abandoned; }

	/// <summary>
	/// Abandon current trail
	/// </summary>
	public virtual void Abandon()
	{
		abandoned = true;
		// Dropping the owner means AbandonTrail and UpdateOrientation no longer match this shape.
		myGameObject = null;
	}

	/// <summary>
	/// Return TRUE - if trail can be reuse
	/// </summary>
	public bool CanRelease()	{ return canRelease; }

	/// <summary>
	/// Update renderers position
	/// </summary>
	public virtual void SetPosition(Vector3 newPosition)
	{
		myTransform.position = newPosition;
	}

	/// <summary>
	/// Update renderers rotations
	/// </summary>
	public virtual void SetRotations(Quaternion rotations)
	{
		myTransform.rotation = rotations;
	}

	/// <summary>
	/// Set trail visible or not visible
	/// </summary>
	public void SetVisible(bool _visible)
	{
		GameObjectUtils.SetVisibleRecursively( gameObject, _visible, null );
	}
}
