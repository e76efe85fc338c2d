/*
 * A booster card slot that spawns a HudCardFull prefab under cardPrefabRoot and tracks locked and
 * opened flags. Press plays the open clip only when the card is unlocked and unopened, then locks
 * it. The card counts as opened only after SetOpened is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBoosterCard : MonoBehaviour
{
	public Animation anim;
	public GameObject cardPrefabRoot;

	private bool locked;
	private bool opened;


	// Update is called once per frame
	void Update ()
	{
	}

	void Awake()
	{
		if(anim!=null)
		{
			anim.Play("CardIdle");
		}

		// Cards start locked, so presses do nothing until UnlockCard is called.
		locked = true;
		opened = false;

				GameObject cardObject = (GameObject)Instantiate( Resources.Load("HudCardFull") as GameObject, Vector3.zero, Quaternion.Euler(0, 0, 0) ) as GameObject;
				cardObject.transform.SetParent(cardPrefabRoot.transform);
				cardObject.transform.localPosition = Vector3.zero;
				cardObject.transform.localScale = new Vector3(1,1,1);
	}

	void PlayOpen()
	{
		if(anim!=null)
		{
			anim.Play("OpenCard");
		}
	}

	public void PlayIdle()
	{
		if(anim!=null)
		{
			anim.Play("CardIdle");
		}
	}

	public void LockCard()
	{
		locked = true;
		opened = false;
	}

	public void UnlockCard()
	{
		locked = false;
		opened = false;
	}

	public void Press()
	{
		if(!opened && !locked)
		{
			PlayOpen();
			// Locking blocks repeat presses; opened stays false until SetOpened is called.
			locked = true;
		}
	}

	public bool IsOpened()
	{
		return opened;
	}

	public void SetOpened()
	{
		opened = true;
	}

	public void NextCard()
	{
		
	}



}
