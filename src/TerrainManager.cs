/*
 * Builds the track from pooled terrain segments, with one pool per prefab, each holding one
 * instance at the start. SetGame chooses the rotation of pools and tops CurrentTerrains up to
 * TerrainsDisplayed. AddTerrain recycles the oldest segment when the list is full and places the
 * next one at the end of the last segment along its forward direction. The new segment comes from
 * the pool at _currentTerrainType, which cycles through the rotation. A reset returns every
 * segment to its pool and rebuilds the track; a level finish only rebuilds the rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainManager : MonoSingleton<TerrainManager> {
    public const float WORLD_SIZE_MULTIPLIER = 0.5f;
    /// <summary>
    /// If the player's size runs this far ahead of a terrain index, GetTerrainScale raises that
    /// terrain's base factor.
    /// </summary>
    public const int MAX_SCALE_DIFFERENCE = 70;
    [SerializeField]
    List<StartingTerrain> _startingTerrain = new List<StartingTerrain>();
    [SerializeField]
    List<TerrainLevel> _endingTerrain = new List<TerrainLevel>();
    public List<TerrainLevel> TerrainPrefabs = new List<TerrainLevel>();
    /// <summary>
    /// The oldest segment is at index 0 and the newest at the end, and IsOldestLevel depends on
    /// that order.
    /// </summary>
    List<TerrainLevel> CurrentTerrains = new List<TerrainLevel>();
    public int TerrainsDisplayed;
    /// <summary>
    /// Position in CurrentLevelTerrainPools, wrapping to 0 after the last pool.
    /// </summary>
    int _currentTerrainType;
    List<Pooling<TerrainLevel>> TerrainPools;
    List<Pooling<TerrainLevel>> CurrentLevelTerrainPools;
    /// <summary>
    /// Counts the segments placed since the last reset. It becomes each segment's TerrainIndex, so
    /// it also drives scale.
    /// </summary>
    int _currentTerrain;
    public Color ObstacleColor;
    void OnEnable()
    {
        TerrainPools = new List<Pooling<TerrainLevel>>(TerrainPrefabs.Count);
        for (int i = 0; i < TerrainPrefabs.Count; i++)
        {
            var pool = new Pooling<TerrainLevel>();
            TerrainPools.Add(pool);
            pool.AddToPool(1, TerrainPrefabs[i]);
        }
        SetGame();
        Events.Instance.AddListener<OnTerrainRemoveEvent>(HandleOnTerrainRemove);
        Events.Instance.AddListener<OnLevelFinishEvent>(HandleOnLevelFinish);
        Events.Instance.AddListener<OnResetGameEvent>(HandleOnResetGame);
    }
    void OnDisable()
    {
        Events.Instance.RemoveListener<OnTerrainRemoveEvent>(HandleOnTerrainRemove);
        Events.Instance.RemoveListener<OnLevelFinishEvent>(HandleOnLevelFinish);
        Events.Instance.RemoveListener<OnResetGameEvent>(HandleOnResetGame);
    }

    void HandleOnResetGame(OnResetGameEvent e)
    {
        // Both counters restart so that the rebuilt track begins again from scale index 0 and from
        // the first pool.
        _currentTerrain = 0;
        _currentTerrainType = 0;
        for (int i = 0; i < CurrentTerrains.Count; i++)
        {
            // Each segment is reset before it goes back to its pool.
            CurrentTerrains[i].Reset();
            CurrentTerrains[i].Remove();
        }
        // An empty list makes SetGame add a full set and places the first segment at the manager's
        // own transform.
        CurrentTerrains.Clear();
        SetGame();
    }

    void HandleOnLevelFinish(OnLevelFinishEvent e)
    {
        RefreshCurrentLevelPools();
    }

    void SetGame()
    {
        RefreshCurrentLevelPools();
        // Starting from the current count means only the missing segments are added.
        for (int i = CurrentTerrains.Count; i < TerrainsDisplayed; i++)
        {
            AddTerrain();
        }
    }

    void HandleOnTerrainRemove(OnTerrainRemoveEvent e)
    {
        AddTerrain();
    }

    void RefreshStartingZone()
    {
    }

    void RefreshCurrentLevelPools()
    {
        // In the "RandomLevels" cohort, Body pools are grouped by type in the order Medieval,
        // Western, Modern, SF, and each group is shuffled. Mix pools are appended unshuffled at
        // the end. Any other cohort uses all Body pools in prefab order. Pools of other categories
        // never enter the rotation.
        if (VoodooSauce.GetPlayerCohort() != null && VoodooSauce.GetPlayerCohort().Equals("RandomLevels"))
        {
            RefreshStartingZone();
            CurrentLevelTerrainPools = new List<Pooling<TerrainLevel>>(TerrainPools.Count);
            ETerrainType[] types = { ETerrainType.Medieval, ETerrainType.Western, ETerrainType.Modern, ETerrainType.SF };
            for (int i = 0; i < types.Length; i++)
            {
                List<Pooling<TerrainLevel>> tempList = TerrainPools.FindAll(delegate (Pooling<TerrainLevel> x) { return x.Base.Category == ETerrainCategory.Body && x.Base.Type == types[i]; });
                tempList.Shuffle();
                CurrentLevelTerrainPools.AddRange(tempList);
            }
            CurrentLevelTerrainPools.AddRange(TerrainPools.FindAll(delegate (Pooling<TerrainLevel> x) { return x.Base.Category == ETerrainCategory.Body && x.Base.Type == ETerrainType.Mix; }));
        }
        else
        {
            CurrentLevelTerrainPools = TerrainPools.FindAll(delegate (Pooling<TerrainLevel> x) { return x.Base.Category == ETerrainCategory.Body; });
        }
      
    }

    public bool IsOldestLevel(TerrainLevel terrainLevel)
    {
        // Only the segment at the front of the list counts as oldest.
        return terrainLevel.Equals(CurrentTerrains[0]);
    }

    public void AddTerrain()
    {
        // When the list is full, the oldest segment goes back to its pool before the new one is
        // placed.
        if (CurrentTerrains.Count >= TerrainsDisplayed)
        {
            CurrentTerrains[0].Remove();
            CurrentTerrains.RemoveAt(0);
        }

        TerrainLevel newTerrain;
        Vector3 pos;
        Quaternion rot;
        GetNextPosAndRot(out pos, out rot);
        newTerrain = CurrentLevelTerrainPools[_currentTerrainType].Use(pos, rot);
        newTerrain.TerrainIndex = _currentTerrain;
        // Storing the source pool lets Remove return the segment to the pool it came from.
        newTerrain.TerrainPool = CurrentLevelTerrainPools[_currentTerrainType];
        CurrentTerrains.Add(newTerrain);
        _currentTerrainType++;
        if (_currentTerrainType >= CurrentLevelTerrainPools.Count)
        {
            _currentTerrainType = 0;
        }
        _currentTerrain++;
    }

    void GetNextPosAndRot(out Vector3 pos, out Quaternion rot)
    {
        if (CurrentTerrains.Count > 0)
        {
            TerrainLevel current = CurrentTerrains[CurrentTerrains.Count - 1];
            // The offset uses the previous segment's scaled size. For example, Size 20 at index 2,
            // with no size boost, gives a scale of 1 + 1 = 2, so the next segment starts 40 units
            // ahead.
            var distance = current.Size* GetTerrainScale(current.TerrainIndex);
            pos = current.transform.position + current.transform.forward * distance;
            rot = current.transform.rotation;
        }
        else
        {
            pos = transform.position;
            rot = transform.rotation;
        }
    }

    public float GetDistanceFromTerrain(int terrainNumber)
    {
        if(terrainNumber < 0)
        {
            return 0;
        }
        // Sums Size times scale recursively from terrainNumber down to 0, taking Size from the
        // segment at terrainNumber modulo the count. For example, terrainNumber 1 gives
        // Size[1]*scale(1) + Size[0]*scale(0). The list must not be empty, because the modulo
        // divides by its count.
        int trueIndex = terrainNumber % CurrentTerrains.Count;
        return CurrentTerrains[trueIndex].Size * GetTerrainScale(terrainNumber)+ GetDistanceFromTerrain(terrainNumber-1);
    }

    public float GetCurrentTerrainScale()
    {
        // _currentTerrain is incremented after each add, so this is the scale of the next segment
        // to be placed.
        return GetTerrainScale(_currentTerrain);
    }

    public static float GetTerrainScale(int terrainIndex)
    {
        float supFactor = 1;
        // With size 100 and index 4, 100 is greater than 74, so the base becomes 100/70, about
        // 1.43, and the scale is about 3.43. With size 10 the base stays 1, giving 1 + 2 = 3.
        if (MonoSingleton<PlayerStats>.Instance.GetCurrentSize() > terrainIndex + MAX_SCALE_DIFFERENCE)
        {
            supFactor = MonoSingleton<PlayerStats>.Instance.GetCurrentSize() / 70f;
        }
        // Each further segment adds 0.5, so the scale keeps growing along the track.
        float res = supFactor + 0.5f * terrainIndex;
        return res;

    }
}
