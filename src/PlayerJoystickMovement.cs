/*
 * Drives the player's Rigidbody from launch to death. Launch gives a size-scaled forward impulse
 * and starts a coroutine that raises the speed cap every few seconds. Each frame, Update caps the
 * speed, turns a horizontal touch drag into sideways velocity, kills the player if it stalls, and
 * pushes it forward and down. Boost events add an impulse and a haptic pulse, and a reset freezes
 * the body and restores the base cap.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerJoystickMovement : MonoBehaviour
{
    #region Fields

    [SerializeField] private float _baseMaxSpeed;
    private float _maxSpeed;
    [SerializeField] private float _dragForce;
    [SerializeField] private float _maxMovement;
    [SerializeField] private float _firstImpulse;
    [SerializeField] private float _sizeFirstImpulseModifier;

    [SerializeField] private Rigidbody _rb;

    private bool _moving;
    private Vector3 _startInputPos;
    private bool _canMove;

    private float _launchGameTime = -1;
    #endregion Fields

    private Coroutine _speedUpCoroutine;

    private void OnEnable()
    {
        Events.Instance.AddListener<OnLaunchGameEvent>(HandleOnLaunchGame);
        Events.Instance.AddListener<OnPlayerBoostEvent>(HandleOnPlayerBoost);
        Events.Instance.AddListener<OnResetGameEvent>(HandleResetGameEvent);

        _rb.isKinematic = true;
    }


    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnLaunchGameEvent>(HandleOnLaunchGame);
        Events.Instance.RemoveListener<OnPlayerBoostEvent>(HandleOnPlayerBoost);
        Events.Instance.RemoveListener<OnResetGameEvent>(HandleResetGameEvent);
    }

    private void Start()
    {
    }
    /// <summary>
    /// Sensitivity also feeds the sideways clamp, so it changes both the steering gain and the top
    /// lateral speed.
    /// </summary>
    public void SetSensitivity(float value)
    {
        _dragForce = value;
    }

    public float GetSensitivity()
    {
        return _dragForce;
    }
    private void HandleResetGameEvent(OnResetGameEvent e)
    {
        _canMove = false;
        _rb.isKinematic = true;
        transform.rotation = Quaternion.identity;
        _maxSpeed = _baseMaxSpeed;
        if (_speedUpCoroutine != null)
        {
            StopCoroutine(_speedUpCoroutine);
        }
    }

    private void HandleOnPlayerBoost(OnPlayerBoostEvent e)
    {
        // Modifiers at or below 0.1 only trigger the haptic pulse.
        if (e.Modifier > 0.1f)
        {
            _rb.AddForce((Vector3.forward * 5000 + Vector3.down * 4000) * e.Modifier, ForceMode.Impulse);
        }


        switch (e.Type)
        {
            case EBoostType.Small:
                MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.ImpactLight);
                break;
            case EBoostType.Medium:
                MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.ImpactMedium);
                break;
            case EBoostType.Hard:
                MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.ImpactHeavy);
                break;
        }
    }

    private void HandleOnLaunchGame(OnLaunchGameEvent e)
    {
        _launchGameTime = Time.time;
        _canMove = true;
        _rb.isKinematic = false;
        // With size 2 and a modifier of 0.5, the impulse is twice _firstImpulse.
        _rb.AddForce(transform.forward * _firstImpulse * (1 + PlayerStats.Instance.GetCurrentSize() * _sizeFirstImpulseModifier), ForceMode.Impulse);
        _rb.angularVelocity = Vector3.right * 1.5f;

        if (_speedUpCoroutine != null)
        {
            StopCoroutine(_speedUpCoroutine);
        }
        _speedUpCoroutine = StartCoroutine(IncreaseMaxSpeed());
        // The factor adds one sixtieth of the size, so size 30 raises the cap by half.
        _maxSpeed = _baseMaxSpeed * (1 + .0166666668f * PlayerStats.Instance.GetCurrentSize());
    }

    private IEnumerator IncreaseMaxSpeed()
    {
        while (enabled)
        {
            // Every 8 seconds the cap grows by 10 percent, compounding, until a reset stops the
            // coroutine.
            yield return new WaitForSeconds((float) LevelManager.LEVEL_DIFFICULTY_INCREASE);
            _maxSpeed *= 1.1f;
        }
    }

    private void Update()
    {
        if (Player.Instance.Alive && _canMove)
        {
            // The cap ignores sideways motion; when it is exceeded, the body's x velocity is also
            // dropped until the steering below sets it again.
            Vector3 velocity = _rb.velocity;
            velocity.x = 0;
            if (velocity.magnitude > _maxSpeed)
            {
                _rb.velocity = velocity.normalized * _maxSpeed;
            }
            CheckInput();
            // A touch that vanished without an Ended phase stops steering too.
            if (_moving && Input.touchCount > 0)
            {
                // Steering is measured from where the finger first landed, not from frame to
                // frame. A drag of a quarter screen width with _dragForce 2 at speed 20 asks for
                // 10 units sideways, before clamping.
                float inputDif = Input.GetTouch(0).position.x - _startInputPos.x;
                Vector3 dragForce = new Vector3(inputDif / Screen.width, 0, 0);
                SetHorizontalVelocity(dragForce.x * (_dragForce * _rb.velocity.magnitude));
            }
            else
            {
                _moving = false;
                SetHorizontalVelocity(0);
            }

            // The stall test uses the velocity read before steering, without x. It only kills
            // after a one-second grace from launch, and the return skips the push.
            if (velocity.magnitude <= 3 || velocity.z < 0.1f)
            {
                if (_launchGameTime + 1 < Time.time)
                {
                    Player.Instance.Die();
                    _rb.isKinematic = true;
                    return;

                }
            }
            _rb.AddForce(Vector3.forward * 15000 + Vector3.down * 4000, ForceMode.Force);
        }
    }

    private void CheckInput()
    {
        // A new touch, or any touch while not already steering, sets the anchor point.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            _moving = true;
            _startInputPos = Input.GetTouch(0).position;
        }
        else if (Input.touchCount > 0 && !_moving)
        {
            _moving = true;
            _startInputPos = Input.GetTouch(0).position;
        }
        if (Input.touchCount > 0)
        {
            // Lifting or cancelling the touch zeroes the sideways velocity at once.
            if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                SetHorizontalVelocity(0);
                _moving = false;
            }
        }
    }

    private void SetHorizontalVelocity(float x)
    {
        // Limits scale with size and sensitivity: _maxMovement 1, _dragForce 2 and size 3 allow
        // plus or minus 6.
        x = Mathf.Clamp(x, -_maxMovement * _dragForce * PlayerStats.Instance.GetCurrentSize(), _maxMovement * _dragForce * PlayerStats.Instance.GetCurrentSize());

        Vector3 velocity = _rb.velocity;
        velocity.x = x;

        _rb.velocity = velocity;

    }

}
