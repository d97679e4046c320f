/*
 * Keeps the current run's score and a stored best score, driven by events. A launch event sets the
 * current score to zero. AddScore adds the same amount to the current score and to PlayerStats
 * money. A death event compares the two scores. The best score is a PersistentVariable under the
 * key "bestScore" with a default of 0.
 */
using UnityEngine;

/// <summary>
/// Score of the current run, credited to the player's money as it is earned, and the best score.
/// </summary>
public class ScoreManager : MonoSingleton<ScoreManager>
{
    private PersistentVariable<double> _bestScore = new PersistentVariable<double>("bestScore", 0);

    public double CurrentScore { get; private set; }

    public double BestScore
    {
        get { return _bestScore.Value; }
    }

    private void OnEnable()
    {
        Events.Instance.AddListener<OnLaunchGameEvent>(HandleOnLaunchGame);
        Events.Instance.AddListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnLaunchGameEvent>(HandleOnLaunchGame);
        Events.Instance.RemoveListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
    }

    public void AddScore(double score)
    {
        CurrentScore += score;
        PlayerStats.Instance.Money += score;
    }

    private void HandleOnLaunchGame(OnLaunchGameEvent e)
    {
        CurrentScore = 0;
    }

    private void HandleOnPlayerDeath(OnPlayerDeathEvent e)
    {
        // Only a strictly higher score replaces the best and raises the new-best event; a tie
        // changes nothing.
        if (CurrentScore > BestScore)
        {
            _bestScore.Value = CurrentScore;
            Events.Instance.Raise(new OnNewBestScoreEvent());
        }
    }
}
