/*
 * Keeps a best distance and a goal distance in persistent storage and turns them into fractions
 * for a progress display. On player death a new record pushes the goal through successive terrain
 * distances until it is no longer below the record.
 */
using UnityEngine;

public class ProgressBar : MonoSingleton<ProgressBar>
{

    private PersistentVariable<double> _bestDistanceVariable = new PersistentVariable<double>(key: "bestDistance", defaultValue: 0);
    public double BestDistance
    {
        get { return _bestDistanceVariable.Value; }
        set { _bestDistanceVariable.Value = value; }
    }

    private PersistentVariable<double> _topDistanceVariable = new PersistentVariable<double>(key: "topDistance", defaultValue: 1500);
    public double TopDistance
    {
        get { return _topDistanceVariable.Value; }
        set { _topDistanceVariable.Value = value; }
    }

    private PersistentVariable<int> _topDistanceIndexVariable = new PersistentVariable<int>(key: "topDistanceIndex", defaultValue: 1);

    void OnEnable()
    {
        Events.Instance.AddListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
    }
    void OnDisable()
    {
        Events.Instance.RemoveListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
    }

    private void HandleOnPlayerDeath(OnPlayerDeathEvent e)
    {
        if (Player.Instance.GetDistanceTraveled() > BestDistance)
        {
            BestDistance = Player.Instance.GetDistanceTraveled();
            // The stored index is pre-incremented and saved each pass: with defaults, a record of
            // 2000 moves the index from 1 to 2 and repeats until the goal reaches 2000.
            while (TopDistance < BestDistance)
                TopDistance = TerrainManager.Instance.GetDistanceFromTerrain(++_topDistanceIndexVariable.Value);
        }
    }

    public float GetPlayerDistancePercent()
    {
        // Not clamped, so a run past the goal gives a value above 1.
        return (float)(Player.Instance.GetDistanceTraveled() / TopDistance);
    }

    public float GetBestDistancePercent()
    {
        return (float)(BestDistance / TopDistance);
    }
}
