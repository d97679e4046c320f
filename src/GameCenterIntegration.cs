/*
 * Authenticates the local user through Unity's Social API on Start, and again on each reset until
 * authentication succeeds. The result goes into a static flag shared by all instances and decides
 * whether this element is shown. New best scores are reported to the "bestscoreleaderboard" board
 * only while authenticated.
 */
using UnityEngine;

public class GameCenterIntegration : UIElement{
    static bool _authenticated = false;
    void Start()
    {
        Social.localUser.Authenticate(ProcessAuthentication);
    }
    void OnEnable()
    {
        // The element starts hidden and only appears once ProcessAuthentication reports success.
        Hide();
        Events.Instance.AddListener<OnNewBestScoreEvent>(HandleOnNewBestScore);
        Events.Instance.AddListener<OnResetGameEvent>(HandleOnResetGame);

    }
    void OnDisable()
    {
        Events.Instance.RemoveListener<OnNewBestScoreEvent>(HandleOnNewBestScore);
        Events.Instance.RemoveListener<OnResetGameEvent>(HandleOnResetGame);
    }

    void HandleOnResetGame(OnResetGameEvent e)
    {
        if (!_authenticated)
        {
            UnityEngine.Social.localUser.Authenticate(ProcessAuthentication);
        }
    }

    void HandleOnNewBestScore(OnNewBestScoreEvent e)
    {
        if (_authenticated)
        {
            Social.ReportScore((long)MonoSingleton<ScoreManager>.Instance.BestScore, "bestscoreleaderboard", BestScoreCheck);
        }
    }

    private static void BestScoreCheck(bool success)
    {
    }

    /// <summary>
    /// A failed authentication also clears the shared flag and hides the element, so the next reset
    /// tries again.
    /// </summary>
    void ProcessAuthentication(bool success)
    {
        _authenticated = success;
        if (success)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }
}
