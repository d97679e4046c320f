using System.Collections;
using UnityEngine;

/// <summary>
/// Starts the game at the start line, launches a run on a touch, and resets a short while after
/// the player dies.
/// </summary>
public class GameManager : MonoSingleton<GameManager>
{
    [SerializeField] private float _resetDelay = 2f;

    private void OnEnable()
    {
        Events.Instance.AddListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnPlayerDeathEvent>(HandleOnPlayerDeath);
    }

    private void Start()
    {
        Events.Instance.Raise(new OnResetGameEvent());
    }

    private void Update()
    {
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began && Player.Instance.Alive && !Player.Instance.Playing)
        {
            Events.Instance.Raise(new OnLaunchGameEvent());
        }
    }

    private void HandleOnPlayerDeath(OnPlayerDeathEvent e)
    {
        StartCoroutine(ResetAfterDelay());
    }

    private IEnumerator ResetAfterDelay()
    {
        yield return new WaitForSeconds(_resetDelay);
        Events.Instance.Raise(new OnResetGameEvent());
    }
}
