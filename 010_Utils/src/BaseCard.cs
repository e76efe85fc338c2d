/*
 * Card data record; the copy constructor gives the copy its own modifier list but shares the
 * modifier objects.
 */
using System.Collections.Generic;

public class BaseCard
{

	public BaseCard () {
		modifiers = new List<BaseCardModifier> ();
	}

	public BaseCard (BaseCard bc) {
		this.card_id = bc.card_id;
		this.picture_id = bc.picture_id;
		this.cost = bc.cost;
		this.modifiers = new List<BaseCardModifier>(bc.modifiers);
	}

    public string card_id;
    public string picture_id;
    public int cost;
	public List<BaseCardModifier> modifiers;
}
