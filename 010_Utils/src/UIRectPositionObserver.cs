/*
 * Keeps this object's world position in line with another object's position plus an offset, on the
 * axes chosen by trackX, trackY and trackZ. Untracked axes keep their own value.
 * ForceUpdatePosition applies all tracked axes at once; it runs on Start, on enable and whenever a
 * property setter changes a value. Update reacts only when the observed object moves. prevPosition
 * holds the last observed position, and both paths refresh it.
 */
using UnityEngine;

public class UIRectPositionObserver : MonoBehaviour
{
	[SerializeField]
	private GameObject objectToObserv;

	[SerializeField]
	private Vector3 offset;

	[SerializeField]
	private bool trackX;

	[SerializeField]
	private bool trackY;

	[SerializeField]
	private bool trackZ;

	/// <summary>
	/// Compared axis by axis in Update to detect movement. It is first set in Start, before the
	/// first forced update.
	/// </summary>
	private Vector3 prevPosition;

	public GameObject ObjectToObserv
	{
		get
		{
			return this.objectToObserv;
		}
		// Assigning null only logs. The value is still stored, and both update paths then do
		// nothing.
		set
		{
			if (value == null)
			{
				DebugExtension.Log("Setting null");
			}
			if (this.objectToObserv != value)
			{
				this.objectToObserv = value;
				this.ForceUpdatePosition();
			}
		}
	}

	public Vector3 Offset
	{
		get
		{
			return this.offset;
		}
		set
		{
			// Update ignores offset changes until the observed object moves, so the setter forces
			// a refresh.
			if (this.offset != value)
			{
				this.offset = value;
				this.ForceUpdatePosition();
			}
		}
	}

	public bool TrackX
	{
		get
		{
			return this.trackX;
		}
		set
		{
			if (this.trackX != value)
			{
				this.trackX = value;
				this.ForceUpdatePosition();
			}
		}
	}

	public bool TrackY
	{
		get
		{
			return this.trackY;
		}
		set
		{
			if (this.trackY != value)
			{
				this.trackY = value;
				this.ForceUpdatePosition();
			}
		}
	}

	public bool TrackZ
	{
		get
		{
			return this.trackZ;
		}
		set
		{
			if (this.trackZ != value)
			{
				this.trackZ = value;
				this.ForceUpdatePosition();
			}
		}
	}

	private void Start()
	{
		if (this.objectToObserv)
		{
			this.prevPosition = this.objectToObserv.transform.position;
		}
		this.ForceUpdatePosition();
	}

	private void OnEnable()
	{
		this.ForceUpdatePosition();
	}

	/// <summary>
	/// Example: with trackX set, an observed x of 5 and an offset x of 2 put this object's x at 7.
	/// </summary>
	private void ForceUpdatePosition()
	{
		if (this.objectToObserv)
		{
			Vector3 position = base.gameObject.transform.position;
			if (this.trackX)
			{
				position.x = this.objectToObserv.transform.position.x + this.offset.x;
			}
			if (this.trackY)
			{
				position.y = this.objectToObserv.transform.position.y + this.offset.y;
			}
			if (this.trackZ)
			{
				position.z = this.objectToObserv.transform.position.z + this.offset.z;
			}
			// Writes only on change, so the transform is left alone when nothing moved.
			if (position != base.gameObject.transform.position)
			{
				base.gameObject.transform.position = position;
			}
			this.prevPosition = this.objectToObserv.transform.position;
		}
	}

	/// <summary>
	/// Per-frame updates copy the observed coordinate plus the offset, and only on axes whose
	/// position changed since the last frame.
	/// </summary>
	private void Update()
	{
		if (this.objectToObserv)
		{
			Vector3 position = base.gameObject.transform.position;
			if (this.trackX && this.prevPosition.x != this.objectToObserv.transform.position.x)
			{
				position.x = this.objectToObserv.transform.position.x + this.offset.x;
			}
			if (this.trackY && this.prevPosition.y != this.objectToObserv.transform.position.y)
			{
				position.y = this.objectToObserv.transform.position.y + this.offset.y;
			}
			if (this.trackZ && this.prevPosition.z != this.objectToObserv.transform.position.z)
			{
				position.z = this.objectToObserv.transform.position.z + this.offset.z;
			}
			if (position != base.gameObject.transform.position)
			{
				base.gameObject.transform.position = position;
			}
			this.prevPosition = this.objectToObserv.transform.position;
		}
	}
}
