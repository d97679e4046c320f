/*
 * Shakes the camera's rotation in response to game events. It subscribes on enable to player
 * death, hard collision and money collection, and each handler picks a force and vibrato pair to
 * pass to Shake. Shake ends any running shake before starting a new DOTween rotation shake and a
 * light haptic pulse, so a new event replaces the previous shake instead of adding to it.
 */
using DG.Tweening;
using UnityEngine;

/// <summary> Manage camera's shake </summary>
public class CameraShake : MonoBehaviour
{
    private const float HARD_SHAKE_FORCE = 15;
    private const float MEDIUM_SHAKE_FORCE = 5;
    private const float LOW_SHAKE_FORCE = 2.5f;

    private const int HARD_SHAKE_VIBRATO = 30;
    private const int MEDIUM_SHAKE_VIBRATO = 8;
    private const int LOW_SHAKE_VIBRATO = 3;

    private Tweener _tween;

    #region Event Listeners

    public void OnEnable()
    {
        Events.Instance.AddListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
        Events.Instance.AddListener<OnHardCollisionEvent>(HandleOnHardCollision);
        Events.Instance.AddListener<OnCollectMoneyEvent>(HandleOnCollectMoney);
        Events.Instance.AddListener<OnCollectEvent>(HandleOnCollect);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
        Events.Instance.RemoveListener<OnHardCollisionEvent>(HandleOnHardCollision);
        Events.Instance.RemoveListener<OnCollectMoneyEvent>(HandleOnCollectMoney);
        Events.Instance.RemoveListener<OnCollectEvent>(HandleOnCollect);
    }

    private void HandleOnCollect(OnCollectEvent e)
    {
    }

    private void HandleOnCollectMoney(OnCollectMoneyEvent e)
    {
        // Money won through a rewarded video gets the medium shake, and ordinary money gets only
        // the low one.
        if (e.IsRewardedVideo)
        {
            Shake(MEDIUM_SHAKE_FORCE, MEDIUM_SHAKE_VIBRATO);
        }
        else
        {
            Shake(LOW_SHAKE_FORCE, LOW_SHAKE_VIBRATO);
        }
    }

    private void HandleOnHardCollision(OnHardCollisionEvent e)
    {
        Shake(MEDIUM_SHAKE_FORCE, MEDIUM_SHAKE_VIBRATO);
    }

    private void HandleOnPlayerDeath(OnPlayerDeathEvent e)
    {
        Shake(HARD_SHAKE_FORCE, HARD_SHAKE_VIBRATO);
    }

    #endregion

    private void Shake(float force, int vibrato)
    {
        if (_tween != null)
        {
            // Passing true completes the previous shake before killing it, so the rotation reaches
            // that shake's end state before the new one begins.
            _tween.Kill(true);
        }

        // The shake lasts 0.3 s. Strength is the maximum rotation in degrees, vibrato is how many
        // times it shakes, and fadeOut eases it to rest.
        _tween = transform.DOShakeRotation(duration: 0.3f, strength: force, vibrato: vibrato, randomness: 40, fadeOut: true);

        MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.ImpactLight);
    }
}
