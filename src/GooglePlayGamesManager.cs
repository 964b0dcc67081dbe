/*
 * Keeps a single instance alive across scene loads, activates Play Games and signs in at Start,
 * then passes scores, achievement progress and screen requests on to the platform, using enum
 * names as ids and ignoring every result callback.
 */
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Persistent singleton of the menu scene. Leaderboard and achievement ids are the enum names.
/// </summary>
public class GooglePlayGamesManager : MonoBehaviour
{
    public static GooglePlayGamesManager Instance;

    public bool IsSignedIn
    {
        get { return PlayGamesPlatform.Instance.IsAuthenticated(); }
    }

    private void Start()
    {
        // A later copy, such as one built when its scene loads again, destroys itself so Instance
        // stays the first.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);

        PlayGamesPlatform.Activate();
        SignIn();
    }

    public void SignIn()
    {
        PlayGamesPlatform.Instance.Authenticate(success => Debug.Log("Play Games sign-in: " + success));
    }

    public void PostScore(Leaderboard leaderboard, long score)
    {
        PlayGamesPlatform.Instance.ReportScore(score, leaderboard.ToString(), success => { });
    }

    public void UnlockAchievement(Achievement achievement)
    {
        // Reporting 100 percent unlocks the achievement in one call; IncrementAchievement adds
        // steps toward one instead.
        PlayGamesPlatform.Instance.ReportProgress(achievement.ToString(), 100.0, success => { });
    }

    public void IncrementAchievement(Achievement achievement, int steps)
    {
        PlayGamesPlatform.Instance.IncrementAchievement(achievement.ToString(), steps, success => { });
    }

    public void ShowAchievements()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    public void OpenLeaderboards()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    public void OpenLeaderboard(Leaderboard leaderboard)
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboard.ToString());
    }
}
