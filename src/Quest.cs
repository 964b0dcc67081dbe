/*
 * Serializable quest data set in the Inspector; the private constructor leaves instances to Unity
 * serialization.
 */
using UnityEngine;

[System.Serializable]
public class Quest {
	[HideInInspector]
	public int NumInArray;

	public QuestType Type; 
	public Sprite Icon;
	public string Description; 
	public int Reward; 
	public int RequiredProgress;
	public bool ResetEveryGame;
	public QuestGiveCondition Condition;
	public float ProbabilityToGive = 1;

	private Quest () {
	}

	public string LocalizedDescription {
		get {
			// Localizes Description first, then places RequiredProgress into its {0}: a required
			// progress of 500 shows 500 there.
			return string.Format (Localizer.Get (Description), RequiredProgress);
		}
	}
}
