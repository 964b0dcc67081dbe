/*
 * Base component for checks that decide whether a quest may be given; subclasses implement
 * IsFulfilled.
 */
using UnityEngine;

public abstract class QuestGiveCondition : MonoBehaviour {
	public abstract bool IsFulfilled();
}
