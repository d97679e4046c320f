/*
 * Base for things the player can smash: OnDestroyedByPlayer turns the profile's score and boost
 * into score, a destroy effect and game events, and does nothing when there is no profile.
 */
using UnityEngine;

public class DestructibleElement : MonoBehaviour
{
    public DestructibleProfile Profile;

    public virtual int HP { get { return Profile.HP; } }

    protected void OnDestroyedByPlayer()
    {
        if (Profile != null)
        {
            double scoreGained = Profile.Score * PlayerStats.Instance.GetMarketingMultiplier();
            ScoreManager.Instance.AddScore(scoreGained);
            FXManager.Instance.SpawnAroundPlayer(EFXType.Destroy, transform.position, Quaternion.identity, Mathf.Min(CalculateEffectSize(HP), 1));
            Events.Instance.Raise(new OnScoreSpawnEvent()
            {
                Position = transform.position,
                ScoreGained = scoreGained,
            });
            Events.Instance.Raise(new OnPlayerBoostEvent() { Modifier = Profile.BoostModifier, Type = Profile.BoostType });
        }
    }

    private static float CalculateEffectSize(int hp)
    {
        // Twice HP over current power, capped at 1 by the caller; HP 10 against power 40 gives
        // 0.5.
        float size = ((float)hp / (float)PlayerStats.Instance.GetCurrentPower() * 2.0f);
        return size;
    }
}

public class OnHardCollisionEvent : GameEvent
{

}
