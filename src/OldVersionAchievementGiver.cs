/*
 * Grants achievements from progress saved before they existed. It waits each frame while a Google
 * Play Games manager exists but is not signed in, unlocks achievements once sign-in is seen, then
 * removes itself. With no manager it removes itself without granting anything.
 */
using UnityEngine;

public class OldVersionAchievementGiver : MonoBehaviour {
    private void Update () {
        if (GooglePlayGamesManager.Instance != null && !GooglePlayGamesManager.Instance.IsSignedIn) {
            return;
        }

        if (GooglePlayGamesManager.Instance != null) {
            GiveAchievements ();
        }

        // Destroys only this component, so the grant runs at most once per object.
        Destroy (this);
    }

    private static void GiveAchievements () {
        if (GameData.Instance.Level >= 10) {
            GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.Win);
        }

        // The thresholds nest, so zone 3 unlocks both the cave and desert achievements.
        if (GameData.Instance.LastOpenedZone >= 2) {
            GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.UnlockCave);
            if (GameData.Instance.LastOpenedZone >= 3) {
                GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.UnlockDesert);
            }
        }

        var distance = GameData.Instance.BestDistance;
        // A best distance of 600 unlocks both the 250 and 500 achievements but not 1000.
        if (distance >= 250) {
            GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.Meters250);
            if (distance >= 500) {
                GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.Meters500);
                if (distance >= 1000) {
                    GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.Meters1000);
                }
            }
        }
    }
}
