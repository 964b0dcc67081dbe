// Stand-in for the Google Play Games sign-in service: Authenticate signs a local player in; scores
// keep each board's best, achievements keep their progress and steps, and the screens log a line.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        internal static PlayGamesPlatform instance;
        bool authenticated;

        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
        public readonly Dictionary<string, int> Steps = new Dictionary<string, int>();

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        /// <summary>
        /// Signs in at once and always answers true, unlike Play Games, where sign-in can fail and
        /// answers later.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        public bool IsAuthenticated()
        {
            return authenticated;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated && (!Scores.TryGetValue(board, out var best) || score > best))
                Scores[board] = score;
            callback(authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated)
                Progress[achievementID] = Math.Max(progress, Progress.GetValueOrDefault(achievementID));
            callback(authenticated);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (authenticated)
                Steps[achievementID] = Steps.GetValueOrDefault(achievementID) + steps;
            callback(authenticated);
        }

        /// <summary>
        /// Only logs here; Play Games opens its achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Debug.Log("Play Games: achievements screen");
        }

        public void ShowLeaderboardUI(string leaderboardId = null)
        {
            Debug.Log("Play Games: leaderboard screen " + (leaderboardId ?? "(all)"));
        }
    }
}
