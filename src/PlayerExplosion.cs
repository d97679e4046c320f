/*
 * Swaps the player mesh for physics shards on death and puts them back on reset. OnEnable records
 * each shard's world position and rotation and caches its renderer and collider. Death hides the
 * player, frees the shards and flings them from the player's center, with force and radius scaled
 * by the current size plus random spin. Reset makes the shards kinematic again, restores the
 * recorded poses and hides them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerExplosion : MonoBehaviour
{
	[SerializeField] private ParticleSystem _particles;
	[SerializeField] private MeshRenderer _playerVisual;
	[SerializeField] private List<Rigidbody> _shards = new List<Rigidbody>();

	[SerializeField] private float _explosionForce;
	[SerializeField] private float _rotation;

	private Vector3[] _shardPositions;
	private Quaternion[] _shardRotations;
	private MeshRenderer[] _shardRenderers;
	private Collider[] _shardColliders;

	private void OnEnable()
	{
		// The snapshot holds world poses from enable time, so a reset returns the shards there
		// wherever the player now is.
		_shardPositions = new Vector3[_shards.Count];
		_shardRotations = new Quaternion[_shards.Count];
		_shardRenderers = new MeshRenderer[_shards.Count];
		_shardColliders = new Collider[_shards.Count];

		for (int i = 0; i < _shards.Count; i++)
		{
			_shardPositions[i] = _shards[i].transform.position;
			_shardRotations[i] = _shards[i].transform.rotation;
			// Every shard needs a MeshRenderer and a Collider, since the later loops use them
			// without checks.
			_shardRenderers[i] = _shards[i].GetComponent<MeshRenderer>();
			_shardColliders[i] = _shards[i].GetComponent<Collider>();
		}

		Events.Instance.AddListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
		Events.Instance.AddListener<OnResetGameEvent>(HandleOnResetGame);
	}

	private void OnDisable()
	{
		Events.Instance.RemoveListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
		Events.Instance.RemoveListener<OnResetGameEvent>(HandleOnResetGame);
	}

	private void HandleOnResetGame(OnResetGameEvent e)
	{
		_playerVisual.enabled = true;
		ResetShards();
		if (_particles != null)
		{
			_particles.Stop(true);
		}
	}

	private void HandleOnPlayerDeath(OnPlayerDeathEvent e)
	{
		FlashScreen.Flash();
		_playerVisual.enabled = false;
        
		PushShards();
		if (_particles != null)
		{
			_particles.Play(true);
		}
	}

	private void PushShards()
	{
		for (int i = 0; i < _shards.Count; i++)
		{
			_shards[i].isKinematic = false;
			// A size of 2 doubles the force and gives a 100-unit radius.
			_shards[i].AddExplosionForce(_explosionForce * PlayerStats.Instance.GetCurrentSize(), _playerVisual.transform.position, 50 * PlayerStats.Instance.GetCurrentSize());
			_shards[i].AddTorque(new Vector3(Random.Range(-_rotation, _rotation), Random.Range(-_rotation, _rotation), Random.Range(-_rotation, _rotation)), ForceMode.Impulse);
			_shardRenderers[i].enabled = true;
			_shardColliders[i].enabled = true;
		}
	}

	private void ResetShards()
	{
		for (int i = 0; i < _shards.Count; i++)
		{
			_shards[i].isKinematic = true;
			// Velocities are zeroed so no motion carries over the next time the shards are freed.
			_shards[i].velocity = Vector3.zero;
			_shards[i].angularVelocity = Vector3.zero;
			_shards[i].transform.position = _shardPositions[i];
			_shards[i].transform.rotation = _shardRotations[i];
			_shardColliders[i].enabled = false;
			_shardRenderers[i].enabled = false;
		}
	}
}
