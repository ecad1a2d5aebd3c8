// Stand-in for the engine's Social API: a local user that signs in at once, keeps the reported
// scores by board and records when the leaderboard is shown. No platform service is reached.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated;
        public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
    }

    public static class Social
    {
        public static LocalUser localUser = new LocalUser();
        public static Dictionary<string, long> scores = new Dictionary<string, long>();
        public static int leaderboardShown;
        // A reset keeps the local user: the game's GameCenter signs it in once for the whole process.
        static Social() { Engine.resetting += () => { scores.Clear(); leaderboardShown = 0; }; }
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            if (ok) scores[board] = score;
            callback?.Invoke(ok);
        }
        public static void ShowLeaderboardUI() { leaderboardShown++; }
    }
}
