/*
 * Treats a Weapon_base object found anywhere below Root as the single weapon base of a mine field,
 * filling one-element weaponBases and weaponBasesTf arrays.
 */
using UnityEngine;

public class MineFieldComponentContainer : BuildingComponentContainer
{
	public MineFieldComponentContainer (BuildingObject bcc) : base (bcc)
	{
		if (gfxTf)
		{
		}
		if (rootTf)
		{
			GameObject pickNotificator = GameObjectUtils.FindInChildren (root, "Weapon_base", true);
			if (pickNotificator != null)
			{
				weaponBases = new GameObject[1]{ pickNotificator };
				weaponBasesTf = new Transform[1]{ pickNotificator.transform };
			}
		}
	}
}
