/*
 * Quest give condition that holds once the player's level is at least MinimumLevel.
 */
using UnityEngine;

public class HasLevelCondition : QuestGiveCondition {
	public int MinimumLevel = 2;
	
	public override bool IsFulfilled () {
		return GameData.Instance.Level >= MinimumLevel;
	}
}
