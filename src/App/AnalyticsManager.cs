using UnityEngine;
using GameAnalyticsSDK;

using App;

namespace App
{
    public class AnalyticsManager
    {

        /// <summary> Track the game has started </summary>
        public static void TrackGameStarted()
        {
            // Start and Complete both use the progression name "game", so they pair up as one
            // progression.
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "game");
        }

        /// <summary> Track the game is completed </summary>
        public static void TrackGameCompleted(int score)
        {
            // The final score goes along as the progression's score value.
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "game", score);
        }
    }
}
