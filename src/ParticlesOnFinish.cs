/*
 * Plays its particle system when a level finishes and stops it on a game reset. Both handlers
 * check for a null reference, so leaving the field unassigned causes no error.
 */
using UnityEngine;

public class ParticlesOnFinish : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem _particles;

	#region Event Listeners

	private void OnEnable()
	{
		Events.Instance.AddListener<OnLevelFinishEvent>(HandleOnLevelFinish);
		Events.Instance.AddListener<OnResetGameEvent>(HandleOnResetGame);
	}

	private void OnDisable()
	{
		Events.Instance.RemoveListener<OnLevelFinishEvent>(HandleOnLevelFinish);
		Events.Instance.RemoveListener<OnResetGameEvent>(HandleOnResetGame);
	}

	private void HandleOnResetGame(OnResetGameEvent e)
	{
		if (_particles != null)
		{
			// A plain Stop lets particles already emitted live out their lifetime instead of
			// clearing them.
			_particles.Stop();
		}
	}

	private void HandleOnLevelFinish(OnLevelFinishEvent e)
	{
		if (_particles != null)
		{
			_particles.Play();
		}
	}

	#endregion
}
