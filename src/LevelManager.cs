/*
 * Tracks a persisted level counter and picks the active level settings by cycling through _infos.
 * Launch and finish events turn Progressing on and off, and finishing adds one to the counter. The
 * skybox and fog for the chosen entry are applied only on enable and on game reset, so a new
 * level's look appears at the next reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoSingleton<LevelManager>
{
    public const double LEVEL_DIFFICULTY_INCREASE = 8;
    public const double LEVEL_MONEY_MODIFIER = 2.5;

    [SerializeField] private List<LevelInfos> _infos = new List<LevelInfos>();

    private PersistentVariable<double> _levelPersistentVariable = new PersistentVariable<double>("level", 0);
    public double Level { get { return _levelPersistentVariable.Value; } }
    /// <summary>
    /// Wraps the level around the list: with 3 entries, level 4 uses index 1.
    /// </summary>
    private int LevelInfosIndex { get { return (int) ((Level) % _infos.Count); } }

    private bool _progressing = false;
    public bool Progressing { get { return _progressing; } }

    public ETerrainType LevelType { get { return _infos[LevelInfosIndex].Type; } }

    /// <summary>
    /// Ratio of the player's z position to the length of this level's terrains, not clamped; z 50
    /// over a length of 200 gives 0.25.
    /// </summary>
    public float GetProgressPercent()
    {
        float currentDistance = TerrainManager.Instance.GetDistanceFromTerrain(TerrainCount);
        return Player.Instance.GetDistanceTraveled() / currentDistance;
    }

    public int TerrainCount { get { return _infos[LevelInfosIndex].LevelTerrains; } }

    private void ApplySkybox()
    {
        RenderSettings.fogColor = _infos[LevelInfosIndex].FogColor;
        RenderSettings.skybox = _infos[LevelInfosIndex].Skybox;
    }
    #region Events

    private void OnEnable()
    {
        Events.Instance.AddListener<OnLevelFinishEvent>(HandleOnLevelFinish);
        Events.Instance.AddListener<OnLaunchGameEvent>(HandleOnLaunchGame);
        Events.Instance.AddListener<OnResetGameEvent>(HandleOnResetGame);

        ApplySkybox();
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnLevelFinishEvent>(HandleOnLevelFinish);
        Events.Instance.RemoveListener<OnLaunchGameEvent>(HandleOnLaunchGame);
        Events.Instance.RemoveListener<OnResetGameEvent>(HandleOnResetGame);
    }

    private void HandleOnResetGame(OnResetGameEvent e)
    {
        ApplySkybox();
    }

    private void HandleOnLaunchGame(OnLaunchGameEvent e)
    {
        _progressing = true;
    }

    private void HandleOnLevelFinish(OnLevelFinishEvent e)
    {
        _progressing = false;
        // LevelType and TerrainCount switch to the next _infos entry at once, while the skybox
        // waits for the next reset.
        _levelPersistentVariable.Value += 1;
    }

    #endregion Events
}
