/*
 * Plays its serialized particle system each time a collect event is raised. It listens only while
 * the component is enabled, because it subscribes in OnEnable and unsubscribes in OnDisable.
 */
using UnityEngine;

public class ParticlesOnCollect : MonoBehaviour
{

	[SerializeField]
	private ParticleSystem _particles;

	#region Event Listeners

	private void OnEnable()
	{
		Events.Instance.AddListener<OnCollectEvent>(HandleOnCollect);
	}

	private void OnDisable()
	{
		Events.Instance.RemoveListener<OnCollectEvent>(HandleOnCollect);
	}

	private void HandleOnCollect(OnCollectEvent e)
	{
		_particles.Play();
	}

	#endregion

}
