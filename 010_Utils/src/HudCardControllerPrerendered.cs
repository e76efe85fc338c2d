using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HudCardControllerPrerendered : HudCardController
{
	public RawImage prerenderedImage;

	/// <summary>
	/// Эмитулирует полное заполнение карты на основе переданного дескриптора.
	/// </summary>
	/// <param name="cardDescriptor">Дескриптор карты.</param>
	public override void SetCard(CardDescription cardDescriptor)
	{
		// Only the descriptor is stored; the card packing controller does all the drawing, and
		// none of the base fields are set.
		this.cardDescriptor = cardDescriptor;

		BattleControllers.GetCardPackingController().FillCard( this );
	}
}
