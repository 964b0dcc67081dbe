/*
 * Quest give condition that holds once the last opened zone index is at least Zone.
 */
using UnityEngine;

public class HasZoneOpenedCondition : QuestGiveCondition {
	public int Zone = 0;
	
	public override bool IsFulfilled () {
		return GameData.Instance.LastOpenedZone >= Zone;
	}
}
