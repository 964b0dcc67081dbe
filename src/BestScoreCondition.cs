/*
 * Quest give condition that holds once the saved best distance is at least MinimumBestDistance.
 */
using UnityEngine;

public class BestScoreCondition : QuestGiveCondition {
	public int MinimumBestDistance = 100;
	
	public override bool IsFulfilled () {
		return GameData.Instance.BestDistance >= MinimumBestDistance;
	}
}
