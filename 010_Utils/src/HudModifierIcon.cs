/*
 * Used-card icon that also keeps a modifier descriptor and shows its card for a player.
 */
using UnityEngine;

public class HudModifierIcon : HudUsedCardIcon
{
	private ParamModificator.HCModDesc m_modDesc;

	public ParamModificator.HCModDesc ModDescriptor { get { return m_modDesc; } }

	public void SetCard( ParamModificator.HCModDesc modDesc, Player player )
	{
		m_modDesc = modDesc;
		SetCard(modDesc.cardId, player);
	}
}
