/*
 * A pickup that, while alive, turns a trigger contact into score, a hard speed boost and a haptic
 * pulse, then hides its visual and swaps idle particles for death particles. Activate and
 * Deactivate set the alive state from outside; collecting only clears it, so later contacts do
 * nothing until Activate runs again.
 */
using UnityEngine;

public class Collectible : MonoBehaviour
{
    public const double SCORE_GAINED = 2000;
    public const float BOOST_MODIFIER = 2;

    [SerializeField] private ParticleSystem _deathParticles;
    [SerializeField] private ParticleSystem _idleParticles;
    [SerializeField] private GameObject _visual;
    bool _alive;

    private void OnTriggerEnter(Collider other)
    {
        Collect();
    }

    public void Activate()
    {
        if (!_alive)
        {
            _visual.SetActive(true);
            _alive = true;
            _idleParticles.Play(true);
        }
    }

    private void Collect()
    {
        if (_alive)
        {
            // The base 2000 is scaled by the marketing multiplier; a multiplier of 1.5 gives 3000.
            double scoreGained = SCORE_GAINED * PlayerStats.Instance.GetMarketingMultiplier();
            ScoreManager.Instance.AddScore(scoreGained);
            Events.Instance.Raise(new OnScoreSpawnEvent()
            {
                Position = transform.position + Vector3.forward * 3 * _visual.transform.localScale.x,
                ScoreGained = scoreGained,
                Quality = EQuality.Rare
            });

            Events.Instance.Raise(new OnPlayerBoostEvent() { Modifier = BOOST_MODIFIER, Type = EBoostType.Hard });


            MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.Failure);
            _alive = false;
            _visual.SetActive(false);
            _deathParticles.Play(true);
            _idleParticles.Stop(true);
            Events.Instance.Raise(new OnCollectEvent());
        }
    }

    public void Deactivate()
    {
        _visual.SetActive(false);
        _alive = false;
        _idleParticles.Stop(true);
    }
}
