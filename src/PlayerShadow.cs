/*
 * Scales a projector shadow with the player's x scale and hides it while the player is dead;
 * scale-change and reset events recompute the size, and reset shows it again.
 */
using UnityEngine;

public class PlayerShadow : MonoBehaviour
{
    [SerializeField] private Projector _projector;

    float _baseShadowSize;
    void Start()
    {
        UpdateSize();
    }

    void OnEnable()
    {
        // Read in OnEnable, before Start's UpdateSize, so the first base is the projector's
        // inspector size.
        _baseShadowSize = _projector.orthographicSize;
        Events.Instance.AddListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
        Events.Instance.AddListener<OnResetGameEvent>(HandleOnResetGame);
        Events.Instance.AddListener<OnPlayerScaleChangedEvent>(HandleOnPlayerScaleChanged);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
        Events.Instance.RemoveListener<OnResetGameEvent>(HandleOnResetGame);
        Events.Instance.RemoveListener<OnPlayerScaleChangedEvent>(HandleOnPlayerScaleChanged);
    }

    private void HandleOnPlayerScaleChanged(OnPlayerScaleChangedEvent e)
    {
        UpdateSize();
    }

    private void HandleOnResetGame(OnResetGameEvent e)
    {
        UpdateSize();
        _projector.enabled = true;
    }

    private void HandleOnPlayerDeath(OnPlayerDeathEvent e)
    {
        _projector.enabled = false;
    }

    private void UpdateSize()
    {
        // A base of 2 with player scale 3 gives 6.
        _projector.orthographicSize = _baseShadowSize * Player.Instance.transform.localScale.x;
    }
}
