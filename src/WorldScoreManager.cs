using UnityEngine;

public class WorldScoreManager : MonoBehaviour
{

	#region Variables

	[SerializeField]
	private WorldScore _worldScorePrefab;

	private Pooling<WorldScore> _worldScorePool = new Pooling<WorldScore>();

    #endregion

    #region Event Listeners

    private void OnEnable()
	{
		// Only four labels exist, made on the first enable, so score events beyond the free ones
		// are dropped with a log.
		if (_worldScorePool.Base == null)
			_worldScorePool.AddToPool(4, _worldScorePrefab);
		Events.Instance.AddListener<OnScoreSpawnEvent>(HandleOnScoreSpawn);
	}

	private void OnDisable()
	{
		Events.Instance.RemoveListener<OnScoreSpawnEvent>(HandleOnScoreSpawn);
	}

    private void HandleOnScoreSpawn(OnScoreSpawnEvent e)
	{
        WorldScore worldScore = _worldScorePool.Use(e.Position, Quaternion.identity);
        if (worldScore != null)
        {
            // Reassigned on every use so Finish returns the label to this pool.
            worldScore.Pool = _worldScorePool;
            worldScore.Display(e);
        }
        else
        {
            Debug.Log("Not enough World Score in the Pool");
        }
	}

	#endregion

}
