/*
 * Celebrates reaching the finish: when a collider tagged Player enters this trigger while the
 * player is alive, every assigned particle system plays and a level-finish event is raised.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnLevelFinishEvent : GameEvent
{
}
public class FinishLine : MonoBehaviour
{
    [SerializeField]
    private List<ParticleSystem> _particles = new List<ParticleSystem>();

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && Player.Instance.Alive)
        {
            for (int i = 0; i < _particles.Count; i++)
            {
                _particles[i].Play(true);
            }

            Events.Instance.Raise(new OnLevelFinishEvent());
        }

    }
}
