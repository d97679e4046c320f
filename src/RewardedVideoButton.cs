/*
 * Keeps a button clickable only while a rewarded video is available. It rechecks on enable and on
 * each player death, store initialization or video-availability event. It sets only the
 * interactable state and does not play the video.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardedVideoButton : MonoBehaviour
{

    [SerializeField]
    Button _button;

    void OnEnable()
    {
        // Checked first because events raised while disabled are not replayed.
        RefreshState();
        Events.Instance.AddListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
        Events.Instance.AddListener<OnIAPInitializedEvent>(HandleOnIAPInitialized);
        Events.Instance.AddListener<OnRewardedVideoAvailableEvent>(HandleOnRewardedVideoAvailable);
    }

    void OnDisable()
    {
        Events.Instance.RemoveListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
        Events.Instance.RemoveListener<OnIAPInitializedEvent>(HandleOnIAPInitialized);
        Events.Instance.RemoveListener<OnRewardedVideoAvailableEvent>(HandleOnRewardedVideoAvailable);
    }

    void HandleOnRewardedVideoAvailable(OnRewardedVideoAvailableEvent e)
    {
        RefreshState();
    }

    void HandleOnIAPInitialized(OnIAPInitializedEvent e)
    {
        RefreshState();
    }

    void HandleOnPlayerDeath(OnPlayerDeathEvent e)
    {
        RefreshState();
    }

    void RefreshState()
    {
        _button.interactable = VoodooSauce.IsRewardedVideoAvailable();
    }
}
