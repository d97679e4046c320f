/*
 * Plays one of two particle systems when money is collected, using the rewarded set when
 * IsRewardedVideo is true. On a game reset it stops both systems and clears their live particles,
 * so no burst carries over into the next run.
 */
using UnityEngine;

public class ParticlesOnCollectMoney : MonoBehaviour
{

	[SerializeField]
	private ParticleSystem _particles;
	[SerializeField]
	private ParticleSystem _rewardedVideosParticles;

	#region Event Listeners

	private void OnEnable()
	{
		Events.Instance.AddListener<OnCollectMoneyEvent>(HandleOnCollectMoney);
		Events.Instance.AddListener<OnResetGameEvent>(HandleOnResetGame);
	}

	private void OnDisable()
	{
		Events.Instance.RemoveListener<OnCollectMoneyEvent>(HandleOnCollectMoney);
		Events.Instance.RemoveListener<OnResetGameEvent>(HandleOnResetGame);
	}

	private void HandleOnResetGame(OnResetGameEvent e)
	{
		// StopEmittingAndClear removes live particles at once, and the true flag applies this to
		// child systems as well.
		_rewardedVideosParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
		_particles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
	}

	private void HandleOnCollectMoney(OnCollectMoneyEvent e)
	{
		if (e.IsRewardedVideo)
		{
			_rewardedVideosParticles.Play();
		}
		else
		{
			_particles.Play();
		}
	}

	#endregion

}
