/*
 * Pooled particle effect: Launch plays it, Reset stops its emission, and disabling it returns it
 * to FXManager's pool.
 */
using UnityEngine;

public class FX : MonoBehaviour, IPoolable
{
	public ParticleSystem Particles;
	public EFXType Type;


	public void Launch()
	{
		Particles.Play();
	}

	private void OnDisable()
	{
		// Disabling the effect during the first 2 seconds of play does not return it to the pool.
		if (Time.time > 2f)
		{
			MonoSingleton<FXManager>.Instance.ThrowBack(this);
		}
	}

    public void Reset()
    {
        Particles.Stop(true, ParticleSystemStopBehavior.StopEmitting);
    }
}
