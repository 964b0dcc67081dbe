/*
 * Fills one quest row with icon, localized description and progress, and trims reward icons to the
 * quest's reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestListItemController : MonoBehaviour {
	public Image Icon;
	public Text Description; 
	public Text Progress; 
	public Transform Reward;

	public void Initialize (Quest quest, int progress) {
		Icon.sprite = quest.Icon;
		Description.text = quest.LocalizedDescription;
		Progress.text = string.Format ("{0}/{1}", progress, quest.RequiredProgress);

		// Removes the first 3 - Reward icons: Reward 1 deletes children 0 and 1. Destroy is
		// deferred, so child indices stay stable in the loop.
		for (var i = 0; i < 3 - quest.Reward; i++) {
			Destroy(Reward.GetChild(i).gameObject);
		}
	}
}
