// Stand-in for the Google Play Games plug-in, a sign-in, leaderboard and achievements service that
// can't be had here: it keeps the boards of this run in memory and prints its screens.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
        public static bool DebugLogEnabled;
        /// <summary>The player's answer at the sign-in prompt, set by the host and the tests.</summary>
        public static bool SignInAnswer;
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long> ();
        public readonly Dictionary<string, double> Progress = new Dictionary<string, double> ();

        public static void Activate () { Social.Active = new PlayGamesPlatform (); }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get; private set; }

        public void Authenticate (Action<bool> callback) {
            authenticated = SignInAnswer;
            Console.WriteLine ("[play games] sign-in " + (authenticated ? "accepted" : "refused"));
            callback (authenticated);
        }

        public void ReportScore (long score, string board, Action<bool> callback) {
            Log ("report score " + score + " to " + board);
            if (authenticated) Scores[board] = Math.Max (score, Scores.GetValueOrDefault (board));
            callback (authenticated);
        }

        public void ReportProgress (string achievementID, double progress, Action<bool> callback) {
            Log ("report progress " + progress + " of " + achievementID);
            if (authenticated) Progress[achievementID] = Math.Max (progress, Progress.GetValueOrDefault (achievementID));
            callback (authenticated);
        }

        public void ShowLeaderboardUI () {
            Console.WriteLine ("[play games] leaderboards: " + string.Join (", ", Scores.Select (s => s.Key + " " + s.Value)));
        }

        public void ShowAchievementsUI () {
            Console.WriteLine ("[play games] achievements unlocked: " + string.Join (", ", Progress.Where (p => p.Value >= 100).Select (p => p.Key)));
        }

        private static void Log (string message) {
            if (DebugLogEnabled) Console.WriteLine ("[play games] " + message);
        }
    }
}
