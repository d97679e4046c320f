// Stand-in for the GameAnalytics SDK (progression events only).
// A plain stand-in written for this project, not the vendor's code: it logs each event.
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail
    }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus status, string progression)
        {
            UnityEngine.Debug.Log("[Analytics] " + status + " " + progression);
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression, int score)
        {
            UnityEngine.Debug.Log("[Analytics] " + status + " " + progression + " score=" + score);
        }
    }
}
