/*
 * Quest give condition that holds only while the chosen spell is recorded as bought.
 */
using UnityEngine;

public class HasSpellCondition : QuestGiveCondition {
	public SpellType Spell;
	
	public override bool IsFulfilled () {
		return GameData.Instance.IsSpellBought (Spell);
	}
}
