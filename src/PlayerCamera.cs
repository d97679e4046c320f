/*
 * Follows the LookAt target at an offset scaled by the player's size. After launch it eases toward
 * that point in FixedUpdate for _stopTimer seconds, using a factor that a coroutine ramps from 0
 * to 1. After that window it snaps to the point every LateUpdate. It freezes on level finish or
 * once the player is dead, and a reset unfreezes it.
 */
using UnityEngine;
using System.Collections;

public class PlayerCamera : MonoSingleton<PlayerCamera>
{
	bool Stop;
	#region Fields

	[SerializeField] private Transform LookAt;
	[SerializeField] private Vector3 Offset;
    [SerializeField] private float _stopTimer;
    [SerializeField] private float _smoothMovementTimer;

    private Coroutine _smoothMovementCoroutine;
    private float _smoothTime = 0;

    #endregion Fields
 
    /// <summary>
    /// Starting at -5 means that, before any launch, LateUpdate snaps from the first frame unless
    /// _stopTimer is 5 or more.
    /// </summary>
    private float _startTimer = -5;

    private void OnEnable()
	{
        Stop = false;
        Events.Instance.AddListener<OnLevelFinishEvent>(HandleOnLevelFinish);
        Events.Instance.AddListener<OnResetGameEvent>(HandleOnResetGame);
        Events.Instance.AddListener<OnLaunchGameEvent>(HandeOnLaunchGame);
	}

	private void OnDisable()
	{
		Events.Instance.RemoveListener<OnLevelFinishEvent>(HandleOnLevelFinish);
		Events.Instance.RemoveListener<OnResetGameEvent>(HandleOnResetGame);
		Events.Instance.RemoveListener<OnLaunchGameEvent>(HandeOnLaunchGame);
	}

    private void HandeOnLaunchGame(OnLaunchGameEvent e)
    {
        _startTimer = Time.time;
        if (_smoothMovementCoroutine != null)
        {
            StopCoroutine(_smoothMovementCoroutine);
        }

        _smoothMovementCoroutine = StartCoroutine(SmoothMovement());
        // The coroutine has already run to its first yield, so this reset agrees with its own
        // start at 0.
        _smoothTime = 0;
    }
	private void HandleOnResetGame(OnResetGameEvent e)
	{
        Stop = false;   
	}

    private void HandleOnLevelFinish(OnLevelFinishEvent e)
    {
        Stop = true;
    }

    private Vector3 GetFinalPosition()
    {
        // An offset of (0, 5, -10) at scale 2 puts the camera at (0, 10, -20) from the target.
        return LookAt.position + Offset * Player.Instance.transform.localScale.x;
    }

    private IEnumerator SmoothMovement()
    {
        float time = 0;

        while (time < _smoothMovementTimer)
        {
            yield return null;
            time += Time.deltaTime;

            if (time > _smoothMovementTimer)
            {
                time = _smoothMovementTimer;
            }

            // Time is clamped so the factor ends at exactly 1; a zero _smoothMovementTimer skips
            // the loop and leaves the factor at 0.
            _smoothTime = time / _smoothMovementTimer;
        }
    }

    private void LateUpdate()
	{
        if (!Stop && LookAt != null && Player.Instance.Alive && _startTimer + _stopTimer < Time.time)
        {
            transform.position = GetFinalPosition();
        }
    }
    private void FixedUpdate()
    {
        if (!Stop && LookAt != null && Player.Instance.Alive && _startTimer + _stopTimer >= Time.time)
        {
            // The factor is applied on every physics step, so the camera closes in even while the
            // factor is small.
            transform.position = Vector3.Lerp(transform.position, GetFinalPosition(), Mathf.SmoothStep(0,1,_smoothTime));
        }

    }
}
