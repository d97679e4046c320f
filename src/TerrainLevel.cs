/*
 * A pooled terrain segment. Awake caches its destructible objects, including inactive ones, and
 * sets itself as their parent; it also caches people and collectibles. Each enable subscribes to
 * events, starts a coroutine that recolours objects and later scales the segment from
 * TerrainManager's scale for its index, picks collectibles, and resets when any object is not
 * reset. While it is the oldest segment and far enough behind the player, Update raises
 * OnTerrainRemoveEvent. TerrainManager answers that event by adding a segment and recycling the
 * oldest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TerrainLevel : MonoBehaviour , IPoolable{
    [HideInInspector]
    public Pooling<TerrainLevel> TerrainPool;
    public float Size;
    [HideInInspector]
    public int TerrainIndex;

    public ETerrainType Type;
    public ETerrainCategory Category;
    DestructibleObject[] _levelObjects;
    KillablePeople[] _people;
    Collectible[] _collectibles;

    /// <summary>
    /// The flag is cleared on disable, so Reset does its work at most once per disable cycle.
    /// </summary>
    [SerializeField]
    bool _reset = true;
    void Awake()
    {
        _levelObjects = GetComponentsInChildren<DestructibleObject>(true);
        for (int i = 0; i < _levelObjects.Length; i++)
        {
            _levelObjects[i].Parent = this;
        }
        _people = GetComponentsInChildren<KillablePeople>(true);
        _collectibles = GetComponentsInChildren<Collectible>(true);
    }

    void OnEnable()
    {
        Events.Instance.AddListener<OnResetGameEvent>(HandleResetGameEvent);
        Events.Instance.AddListener<OnPowerLevelIncreasedEvent>(HandleOnPowerLevelIncreased);
        StartCoroutine(Rescale());
        SetCollectibles();
        for (int i = 0; i < _levelObjects.Length; i++)
        {
            // A single object that is not reset is enough to reset the whole segment.
            if (!_levelObjects[i].IsReset)
            {
                Reset();
                break;
            }
        }
    }
    void OnDisable()
    {
        // This marks the segment as dirty so that the next Reset call actually restores it.
        _reset = false;
        Events.Instance.RemoveListener<OnResetGameEvent>(HandleResetGameEvent);
        Events.Instance.RemoveListener<OnPowerLevelIncreasedEvent>(HandleOnPowerLevelIncreased);
    }
    void Start () {
	
	}

    void HandleOnPowerLevelIncreased(OnPowerLevelIncreasedEvent e)
    {
        for (int i = 0; i < _levelObjects.Length; i++)
        {
            _levelObjects[i].SetColor();
        }
    }

    void HandleResetGameEvent(OnResetGameEvent e)
    {
        Reset();
    }

    IEnumerator Rescale()
    {
        // The scale is read only after two 0.05 second waits and one more frame. It uses whatever
        // TerrainIndex holds at that point.
        yield return new WaitForSeconds(0.05f);
        for (int i = 0; i < _levelObjects.Length; i++)
        {
            _levelObjects[i].SetColor();
        }
        yield return new WaitForSeconds(0.05f);
        yield return null;
        Vector3 scale = Vector3.one* TerrainManager.GetTerrainScale(TerrainIndex);
        transform.localScale = scale;
    }

    public void Reset()
    {
        if (!_reset)
        {
            // The scale returns to one here, and the next enable's Rescale applies the proper
            // scale again.
            transform.localScale = Vector3.one;
            for (int i = 0; i < _levelObjects.Length; i++)
            {
                _levelObjects[i].Reset();
            }
            for (int i = 0; i < _people.Length; i++)
            {
                _people[i].Reset();
            }
            // Setting the flag makes further Reset calls do nothing until the next disable.
            _reset = true;
        }

    }

    public void Remove()
    {
        // A segment without a pool is just deactivated.
        if (TerrainPool != null)
        {
            TerrainPool.ThrowBack(this);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Only the oldest segment checks, so a single segment at a time can request removal.
        if (MonoSingleton<TerrainManager>.Instance.IsOldestLevel(this))
        {
            // The threshold grows with scale. For example, Size 10 at scale 1.5 gives 10 * 2 * 1.5
            // = 30 units.
            if(Vector3.Distance(MonoSingleton<Player>.Instance.transform.position,transform.position)> Size*2 * TerrainManager.GetTerrainScale(TerrainIndex))
            {
                if(transform.position.z< MonoSingleton<Player>.Instance.transform.position.z)
                {
                    Events.Instance.Raise(new OnTerrainRemoveEvent());
                }
            }
        }
    }

    void SetCollectibles()
    {
        // The integer Range(0, 2) returns 0 or 1, so a collectible is offered half the time.
        // Otherwise chosen is -1 and every collectible is deactivated, which means at most one is
        // ever active.
        bool spawnCollectible = UnityEngine.Random.Range(0, 2) == 1;
        int chosen = spawnCollectible ? UnityEngine.Random.Range(0, _collectibles.Length) : -1;
        for (int i = 0; i < _collectibles.Length; i++)
        {
            if(i == chosen)
            {
                _collectibles[i].Activate();
            }
            else
            {
                _collectibles[i].Deactivate();
            }
        }
    }
}
