/*
 * Singleton holding the player's Playing and Alive flags. A launch event starts play with a haptic
 * pulse and an analytics start, and a reset revives the player. Die ends the run, raises
 * OnPlayerDeathEvent for listeners such as the explosion, and reports the score. Several visual
 * extras run only for specific player cohorts.
 */
using UnityEngine;

public class Player : MonoSingleton<Player>
{
    #region Fields 

	
	public bool Playing;
    public bool Alive = true;

    public GameObject ProgressionSign;
    public ParticleSystem[] UpgradeEffect;
    public ParticleSystem Trail;
    
    private Vector3 position = Vector3.zero;

    #endregion Fields

    #region Public Methods

    void Start()
    {
        if (VoodooSauce.GetPlayerCohort() == "UpgradeFeedBack")
        {
            for (int i = 0; i < UpgradeEffect.Length; i++)
            {
                UpgradeEffect[i].transform.localScale = transform.localScale *5;
            }
        }
    }
    private void OnEnable()
    {
        position = transform.position;
        Events.Instance.AddListener<OnLaunchGameEvent>(HandleOnLaunchGame);
        Events.Instance.AddListener<OnResetGameEvent>(HandleResetGameEvent);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnLaunchGameEvent>(HandleOnLaunchGame);
        Events.Instance.RemoveListener<OnResetGameEvent>(HandleResetGameEvent);
    }

    #region Events

    private void HandleResetGameEvent(OnResetGameEvent e)
    {
        Alive = true;
    }

    private void HandleOnLaunchGame(OnLaunchGameEvent e)
    {
        Playing = true;
        if (VoodooSauce.GetPlayerCohort() == "Trail")
        {
            Trail.gameObject.transform.localScale = transform.localScale;
            Trail.Play();
        }
        MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.ImpactMedium);
        App.AnalyticsManager.TrackGameStarted();
    }

    /// <summary>
    /// Flags are cleared before the event is raised, so listeners and the camera, which checks
    /// Alive every frame, already see the player as dead.
    /// </summary>
    public void Die()
    {
        Alive = false;
        Playing = false;
        Trail.Stop();

        Events.Instance.Raise(new OnPlayerDeathEvent());
        MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.Vibrate);
        // The score is truncated to an int for the analytics call.
        App.AnalyticsManager.TrackGameCompleted((int) ScoreManager.Instance.CurrentScore);

        // Reapplies the fivefold scale from the current transform scale, which may differ from the
        // one seen in Start.
        if (VoodooSauce.GetPlayerCohort() == "UpgradeFeedBack")
        {
            for (int i = 0; i < UpgradeEffect.Length; i++)
            {
                UpgradeEffect[i].transform.localScale = transform.localScale * 5;
            }
        }
		if (VoodooSauce.GetPlayerCohort() == "SignInWorld")
		{
            // Spawns the sign three units above the point of death.
            Instantiate(ProgressionSign, new Vector3(transform.position.x, transform.position.y + 3, transform.position.z), Quaternion.identity);
		}
    }

    /// <summary>
    /// These three rely on UpgradeEffect holding at least three systems, in the order power, size,
    /// offline.
    /// </summary>
    public void PowerFeedBack()
    {
        UpgradeEffect[0].Play();
    }

    public void SizeFeedBack()
    {
        UpgradeEffect[1].Play();
    }
    public void OfflineFeedBack()
    {
        UpgradeEffect[2].Play();
    }

    public float GetDistanceTraveled()
    {
        return transform.position.z;
    }

    #endregion Events
    #endregion Public Methods
}
