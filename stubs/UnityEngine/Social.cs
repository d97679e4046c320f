// Stand-in for UnityEngine.Social (sign-in and leaderboards).
// A plain stand-in written for this project, not Unity's code: the local player signs in unless
// GAME_SIGNED_OUT is set, reported scores keep the best per board, the leaderboard UI is logged.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            bool success = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SIGNED_OUT"));
            authenticated = success;
            Debug.Log(success ? "[Social] signed in" : "[Social] sign-in failed");
            if (callback != null)
            {
                callback(success);
            }
        }
    }

    public static class Social
    {
        internal static readonly Dictionary<string, long> _best = new Dictionary<string, long>();

        public static LocalUser localUser { get; internal set; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!localUser.authenticated)
            {
                Debug.Log("[Social] score " + score + " not reported: not signed in");
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }
            long best;
            if (!_best.TryGetValue(board, out best) || score > best)
            {
                _best[board] = score;
            }
            Debug.Log("[Social] score " + score + " reported to " + board);
            if (callback != null)
            {
                callback(true);
            }
        }

        public static void ShowLeaderboardUI()
        {
            if (_best.Count == 0)
            {
                Debug.Log("[Social] leaderboard: no scores");
                return;
            }
            foreach (KeyValuePair<string, long> pair in _best)
            {
                Debug.Log("[Social] leaderboard " + pair.Key + ": " + pair.Value);
            }
        }
    }

    /// <summary>
    /// Host and test access to the Social stand-in; not part of Unity's API.
    /// </summary>
    public static class SocialTestControls
    {
        public static long? Best(string board)
        {
            long best;
            if (Social._best.TryGetValue(board, out best))
            {
                return best;
            }
            return null;
        }

        public static void Reset()
        {
            Social._best.Clear();
            Social.localUser = new LocalUser();
        }
    }
}
