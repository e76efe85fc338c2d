/*
 * Mirrors the local player's money into a Text component. It polls every frame and rewrites the
 * string only when the value differs from the last one shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudMoneyUpdater : MonoBehaviour
{
	private Text uiText;
    private Player player;
    private int prevMoney = 0;

    void Start () 
	{
        uiText = GetComponent<Text>();
        PlayersController playersController = BattleControllers.GetPlayersController();
        player = playersController.GetLocalPlayer();

        // Shows 0 until the first Update picks up the real amount.
        uiText.text = prevMoney.ToString();
	}

    void Update()
    {
        if (prevMoney != player.Money)
        {
            prevMoney = player.Money;
            uiText.text = prevMoney.ToString();
        }
    }
}
