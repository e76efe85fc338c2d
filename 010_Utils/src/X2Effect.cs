/*
 * Shows the x2 money badge and plays its fade-out while the local player has no money multiplier.
 * onHideAnimationEnd then deactivates the badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class X2Effect : MonoBehaviour 
{
	private Player player;

	void Start()
	{
		PlayersController playersController = BattleControllers.GetPlayersController();
		player = playersController.GetLocalPlayer();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (player != null && !player.IsMoneyMultiplierExist())
		{
			GetComponent<Animation>().Play("X2EffectFadeOut");
		}
	}

	void OnEnable()
	{
		// Resets the color each time the badge is shown again after a fade.
		GetComponent<Image>().color = Color.white;
	}

	public void onHideAnimationEnd()
	{
		this.gameObject.SetActive(false);
	}
}
