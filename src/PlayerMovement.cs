/*
 * Drives the player's rigidbody: kinematic until a launch event, then a first impulse and spin, a
 * steady forward push, a speed cap raised 10% every 8 seconds, and sideways steering from touch
 * drag. Boost events add a forward-and-down impulse. After a one-second grace period the player
 * dies once speed with x ignored drops to 2 or below, or z motion turns backwards. Collisions
 * whose impulse passes a size-scaled threshold raise a hard-collision event.
 */
using System.Collections;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField] private float _maxSpeed;
    [SerializeField] private float _dragForce;
    [SerializeField] private float _firstImpulse;
    [SerializeField] private Rigidbody _rb;
    [SerializeField] private float _impulseMagnitudeShakeThreshold;

    private bool _moving;
    private Vector3 _startInputPos;
    private bool _canMove;
    /// <summary>
    /// Stays -1 until the first launch.
    /// </summary>
    private float _launchGameTime = -1;
    private float _baseMaxSpeed;
    private float _baseFirstImpulse;

    private Coroutine _speedUpCoroutine;

    void Awake()
    {
        // The inspector values, which each launch starts again from.
        _baseMaxSpeed = _maxSpeed;
        _baseFirstImpulse = _firstImpulse;
    }

    void OnEnable()
    {
        Events.Instance.AddListener<OnLaunchGameEvent>(HandleOnLaunchGame);
        Events.Instance.AddListener<OnPlayerBoostEvent>(HandleOnPlayerBoost);

        // Kinematic until launch, so the body neither falls nor drifts before play starts.
        _rb.isKinematic = true;
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnLaunchGameEvent>(HandleOnLaunchGame);
        Events.Instance.RemoveListener<OnPlayerBoostEvent>(HandleOnPlayerBoost);
    }

    private void HandleOnPlayerBoost(OnPlayerBoostEvent e)
    {
        // Modifiers at or below 0.1 are ignored; a modifier of 2 gives an impulse of (0, -4000,
        // 12000).
        if(e.Modifier > 0.1f)
            _rb.AddForce((Vector3.forward * 6000 + Vector3.down * 2000) * e.Modifier, ForceMode.Impulse);
    }

    void HandleOnLaunchGame(OnLaunchGameEvent e)
    {
        // Called again on each launch, so under the StrongerGravity cohort gravity and the first
        // impulse follow the current size level.
        UpdateGravity();

        _launchGameTime = Time.time;
        _canMove = true;
        _rb.isKinematic = false;
        _rb.AddForce(transform.forward * _firstImpulse, ForceMode.Impulse);
        _rb.angularVelocity = Vector3.right * 1.5f;

        // Stops the previous ramp so two coroutines never raise the cap at once, and each run
        // starts from the base cap.
        _maxSpeed = _baseMaxSpeed;
        if (_speedUpCoroutine != null)
            StopCoroutine(_speedUpCoroutine);

        _speedUpCoroutine = StartCoroutine(IncreaseMaxSpeed());

    }

    IEnumerator IncreaseMaxSpeed()
    {
        // After 24 seconds the cap is the base times 1.1 cubed, about 1.331 times.
        while (enabled)
        {
            yield return new WaitForSeconds(8);
            _maxSpeed *= 1.1f;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The threshold grows with the player's x scale: at scale 2 twice the impulse is needed.
        if (collision.impulse.magnitude > _impulseMagnitudeShakeThreshold * Player.Instance.transform.localScale.x)
        {
            Events.Instance.Raise(new OnHardCollisionEvent());
        }
    }

    void Start()
    {
        UpdateGravity();
    }

    private void UpdateGravity()
    {
        if (VoodooSauce.GetPlayerCohort().Equals("StrongerGravity"))
        {
            // At size level 5 gravity is -120 on y and the first impulse is ten times the base;
            // other cohorts keep gravity and impulse unchanged.
            Physics.gravity = new Vector3(0, -100 + -4 * PlayerStats.Instance.SizeLevel, 0);
            _firstImpulse = _baseFirstImpulse * (5 + 1 * PlayerStats.Instance.SizeLevel);
        }

    }


    void Update()
    {
        if (Player.Instance.Alive && _canMove)
        {
            var horizontalVelocity = _rb.velocity;
            horizontalVelocity.x = 0;
            // The cap is checked with x zeroed, so the clamped velocity has no sideways part until
            // steering sets x below.
            if (horizontalVelocity.magnitude > _maxSpeed)
            {
                _rb.velocity = horizontalVelocity.normalized * _maxSpeed;
            }

            CheckInput();

            // A touch that vanished without an Ended phase stops steering too.
            if (_moving && Input.touchCount > 0)
            {
                // Drag is measured since last frame and divided by screen width: 108 pixels on a
                // 1080-pixel screen with _dragForce 50 sets x velocity to 5.
                float deltaX = Input.GetTouch(0).position.x - _startInputPos.x;
                Vector3 direction = new Vector3(deltaX / Screen.width, 0, 0);
                SetHorizontalVelocity(direction.x * _dragForce);
                _startInputPos = Input.GetTouch(0).position;
            }
            else
            {
                _moving = false;
                SetHorizontalVelocity(0);
            }

            // True one second after launch; before that the forward push runs whatever the speed.
            bool isChecking = _launchGameTime + 1 < Time.time;

            // horizontalVelocity is the value read before this frame's clamp and steering.
            if ((horizontalVelocity.magnitude > 2 && horizontalVelocity.z >= 0) || !isChecking)
                _rb.AddForce(Vector3.forward * 18000, ForceMode.Force);
            else
            {
                Player.Instance.Die();
                _rb.isKinematic = true;
            }
        }
        else
        {
            // A dead player stays still until the next launch, even once the game is reset.
            _canMove = false;
        }

    }

    /// <summary>
    /// Only the first touch is read: Began starts a drag from its position, Ended stops it and
    /// zeroes sideways velocity.
    /// </summary>
    private void CheckInput()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                _moving = true;
                _startInputPos = Input.GetTouch(0).position;
            }
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                SetHorizontalVelocity(0);
                _moving = false;
            }
        }
    }

    private void SetHorizontalVelocity(float x)
    {
        // Only x changes; forward and vertical speed are kept.
        var velocity = _rb.velocity;
        velocity.x = x;
        _rb.velocity = velocity;
    }
}
