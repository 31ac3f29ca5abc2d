/* Airplane
  This class is responsible for controlling airplane movements, using Unity's rigidbody physics system.
  It requires the gameobject to have a rigidbody component.

  It reads the tilt input from the user and caches the values needed for updating
  the airplane rigidbody in FixedUpdate
 */
using DG.Tweening;
using Chronos;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rigidbody physics drive the plane: FixedUpdate steers it by smoothing its rotation toward
/// tilt-based target angles and sets its velocity from the smoothed throttle. Collisions can end
/// the game.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Airplane : MonoBehaviour
{
    public Rigidbody _rigidbody { get; private set; }       //the airplane rigidbody, we are using Unity's physics engine
    [SerializeField]
    private Slider _throttleSlider;

    #region user input
    private TiltControls _tilt;

    #region reading values

    private float _inputTurn;
    private float _inputPitch;
    /// <summary>
    /// Written by the throttle slider UI. FixedUpdate eases _throttle toward it and uses it
    /// directly for propeller spin and sound pitch.
    /// </summary>
    public float _inputThrottle;
    #endregion
    #endregion

    #region airplane settings

    [SerializeField] private float _turnSpeed = 3.6f;
    [SerializeField] public float _minForwardSpeed = 2f;
    [SerializeField] public float _maxForwardSpeed = 10f;
    [SerializeField] private float _maxRollAngle = 15f;
    [SerializeField] private float _maxPitchAngle = 45f;
    [SerializeField] private float _maxYawAngle = 90f;
    public float _StallSpeed;
    [SerializeField] private float _throttleAccelerationTime = 5f;
    [SerializeField] private float _breakSpeed = .2f;
    public bool disableInput;
    #endregion
    #region cached values
    [HideInInspector]
    public float _throttle;
    private float _currentThrottleSpeed;
    /// <summary>
    /// Per-axis angular velocities kept between frames by SmoothDampAngle. They must persist across
    /// FixedUpdate calls, or the smoothing restarts every step.
    /// </summary>
    private Vector3 _currentTurnSpeed = Vector3.zero;
    public bool _braking;
    private float _brakeRatio;
    /// <summary>
    /// Smoothing times per axis, set in Start. With the defaults: pitch 45/3.6 = 12.5, yaw 90/3.6 =
    /// 25, roll 15/3.6 ≈ 4.17.
    /// </summary>
    private Vector3 _turnTime = Vector3.zero;
    private bool _landed;
    #endregion
    public WheelCollider[] Wheels;

    [Header("Audio")]
    public AudioClip PropellerClip;
    public AudioClip ExplosionClip;
    public UnityEngine.Audio.AudioMixerGroup AudioMixerGroup;
    public float propellerPitchMin;
    public float propellerPitchMax;
    protected AudioSource propellerAudioSource;
    protected AudioSource explosionAudioSource;

    [Header("Particle Effect")]
    public GameObject particleExplosion;
    public ParticleSystem[] particleExplosions;

    [Header("Models")]
    public GameObject AirplaneModel;
    public Transform[] propellerModel;
    public bool AirplaneDestroyed;

    #region Unity events

    /// <summary>
    /// how the airplane should play when landing on a runway
    /// </summary>
    public void Land()
    {
        // After landing, ReadInput stops updating turn and pitch, so the last tilt values stay in
        // effect.
        _landed = true;
    }

    /// <summary>
    /// how the airplane should act when braking (coming to a full stop)
    /// </summary>
    public void Brake()
    {
        _braking = true;
    }

    /// <summary>
    /// how the airplane should act when not braking
    /// </summary>
    public void StopBraking()
    {
        _braking = false;
        // Resetting the ratio here means the next braking starts from zero.
        _brakeRatio = 0f;
    }

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
        // The TiltControls component is optional for the attribute, but ReadInput dereferences it
        // whenever input is enabled.
        _tilt = GetComponent<TiltControls>();

        propellerAudioSource = CreateAudioSource(PropellerClip, AudioMixerGroup);
        propellerAudioSource.Play();
        // The source is created with loop off, so looping is turned on here; the clip has already
        // started.
        propellerAudioSource.loop = true;
        explosionAudioSource = CreateAudioSource(ExplosionClip, AudioMixerGroup);
        // The inactive children are included because the explosion object is deactivated on the
        // next line. The particle systems are gathered while it is still active.
        particleExplosions = particleExplosion.GetComponentsInChildren<ParticleSystem>(true);
        particleExplosion.SetActive(false);
    }

    private void Start()
    {
        
        _turnTime.x = _maxPitchAngle / _turnSpeed;
        _turnTime.y = _maxYawAngle / _turnSpeed;
        _turnTime.z = _maxRollAngle / _turnSpeed;
    }
    void OnCollisionEnter(Collision collision)
    {
        if (AirplaneDestroyed) return;
        // Water destroys the plane at any speed. Any other hit only does so at 20 units per second
        // or more.
        if (collision.gameObject.tag != "Water")
        {
            if (_rigidbody.velocity.magnitude < 20) return;
        }

        DestroyAirPlane();      
    }

    public void DestroyAirPlane()
    {
        PlayParticleExplosion();
        AirplaneDestroyed = true;

        // Kinematic mode stops physics from moving the body, and FixedUpdate also returns early
        // once the destroyed flag is set.
        _rigidbody.isKinematic = true;

        // The game-over call waits one second through DOTween, so the explosion plays first.
        DOVirtual.DelayedCall(1, () => { GameManager.instance.GameOver(GameManager.GameOverType.TooMuchDamage); });
    }

    public void ResetAirPlane()
    {
        propellerAudioSource.Play();
        AirplaneModel.SetActive(true);
        _rigidbody.isKinematic = false;
    }
    void OnCollisionStay(Collision collisionInfo)
    {
        // Runs every physics step while touching something. It zeroes the smoothed throttle, and
        // FixedUpdate then eases it back toward the input once contact ends.
        _throttle = 0f;
    }

    public void RotatePropellers(float speed)
    {
        foreach (Transform propeller in propellerModel)
        {
            // Degrees added per call scale from 5 to 50 with input. For example, a throttle of 0.5
            // gives 27.5 degrees each fixed step.
            propeller.Rotate(Vector3.forward * Mathf.Lerp(5,50, speed));
        }
    }

    public void PlayParticleExplosion()
    {
        particleExplosion.SetActive(true);
        foreach (ParticleSystem particle in particleExplosions)
        {
            Timeline timeline = particle.GetComponent<Timeline>();
            // Only particles that carry a Chronos Timeline have their recording reset before they
            // restart.
            if (timeline != null)
            {
                timeline.ResetRecording();
            }

            // Clearing with children and rewinding time to 0 makes a repeated explosion start
            // fresh instead of continuing an old one.
            particle.Clear(true);
            particle.time = 0;
            particle.Play();
        }

        propellerAudioSource.Stop();
        explosionAudioSource.Play();
        AirplaneModel.SetActive(false);
    }

    private void FixedUpdate()
    {
        if (AirplaneDestroyed) 
        {
            return;
        }
        ReadInput();
        _throttle = Mathf.SmoothDamp(_throttle, _inputThrottle, ref _currentThrottleSpeed, _throttleAccelerationTime);
        // Speed squared is capped at _StallSpeed and divided by it, giving a value from 0 to 1.
        // With _StallSpeed 25, a speed of 3 gives 9/25 = 0.36, and a speed of 6 gives 36, capped
        // to 25, so 1.
        float stallRatio = Mathf.Clamp((_rigidbody.velocity.magnitude * _rigidbody.velocity.magnitude), 0, _StallSpeed) / _StallSpeed;

        Vector3 currentRotationEulerAngles = transform.rotation.eulerAngles;
        Vector3 targetRotationEulerAngles = Vector3.zero;
        Vector3 currentRotationEulerAngles1 = Vector3.zero;

        // Pitch and roll targets are absolute angles, scaled down when the plane is slow. Yaw is
        // added to the current heading, so holding a turn keeps rotating the plane.
        targetRotationEulerAngles.x = -_inputPitch * _maxPitchAngle * stallRatio;
        targetRotationEulerAngles.y = currentRotationEulerAngles.y + _inputTurn * _maxYawAngle * stallRatio;
        targetRotationEulerAngles.z = -_inputTurn * _maxRollAngle * stallRatio;

        // SmoothDampAngle takes the shortest way around 360 degrees. This matters because
        // eulerAngles reports values from 0 to 360 while the targets can be negative.
        currentRotationEulerAngles1.x = Mathf.SmoothDampAngle(currentRotationEulerAngles.x, targetRotationEulerAngles.x, ref _currentTurnSpeed.x,
            _turnTime.x);

        currentRotationEulerAngles1.y = Mathf.SmoothDampAngle(currentRotationEulerAngles.y, targetRotationEulerAngles.y, ref _currentTurnSpeed.y,
            _turnTime.y);

        currentRotationEulerAngles1.z = Mathf.SmoothDampAngle(currentRotationEulerAngles.z, targetRotationEulerAngles.z, ref _currentTurnSpeed.z,
            _turnTime.z);

        Quaternion rotation = Quaternion.Euler(currentRotationEulerAngles1);

        RotatePropellers(_inputThrottle);

        propellerAudioSource.pitch = Mathf.Lerp(propellerPitchMin, propellerPitchMax, _inputThrottle);

        // Throttle 0 gives the minimum speed and 1 gives the maximum; with the defaults, throttle
        // 0.5 gives 6.
        float forwardSpeed = Mathf.Lerp(_minForwardSpeed, _maxForwardSpeed, _throttle);

        var forward = transform.forward;
        // Multiplying by fixedDeltaTime makes the value assigned as velocity much smaller than
        // forwardSpeed. For example, 10 × 0.02 = 0.2.
        var displacement = (forward * forwardSpeed) * Time.fixedDeltaTime;

        // Horizontal velocity is always replaced. Vertical velocity follows the forward direction
        // only as far as stallRatio allows, so a slow plane keeps its existing vertical motion.
        _rigidbody.velocity = new Vector3(displacement.x, Mathf.Lerp(_rigidbody.velocity.y, displacement.y, stallRatio), displacement.z);
        if (!WheelCollision())
        {
            // Without grounded wheels, a downward force grows as speed drops. At stallRatio 0.36
            // it is −6400, and at full speed it is 0.
            _rigidbody.AddForce(new Vector3(0, Mathf.Lerp(-10000, 0, stallRatio), 0));
        }
        _rigidbody.MoveRotation(rotation);
    }

    public bool WheelCollision()
    {
        // Returns true as soon as any wheel is grounded. An empty array gives false.
        foreach (var Wheel in Wheels)
        {
            if (Wheel.isGrounded)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    private void ReadInput()
    {
        // Returning early keeps the previous turn and pitch values instead of zeroing them.
        if (disableInput) return;
        if (_landed) return;
        _inputTurn = _tilt.HorizontalTurn;
        _inputPitch = _tilt.VerticalTurn;
    }

    private void ReadKeyboard()
    {
        if (disableInput) return;
        if (Input.GetKey(KeyCode.W))
        {
            _inputPitch = -1;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            _inputPitch = 1;
        }
        else
        {
            _inputPitch = 0;
        }

        if (Input.GetKey(KeyCode.A))
        {
            _inputTurn = -1;
        }
        else if (Input.GetKey(KeyCode.D))
        {
            _inputTurn = 1;
        }
        else
        {
            _inputTurn = 0;
        }
    }

    /// <summary>
    /// Create an Audio Source and return it
    /// </summary>
    /// <param name="clip">The Audio Clip of the Audio Source</param>
    /// <returns>The CREATED Audio Source</returns>
    public AudioSource CreateAudioSource(AudioClip clip, UnityEngine.Audio.AudioMixerGroup audioMixer)
    {
        // The clip must not be null, since its name is read. The source is parented at the plane's
        // origin so the sound follows it.
        GameObject audioGameObject = new GameObject(clip.name);
        audioGameObject.transform.parent = this.transform;
        audioGameObject.transform.localPosition = Vector3.zero;
        AudioSource audioSource = audioGameObject.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.loop = false;
        audioSource.outputAudioMixerGroup = audioMixer;
        audioSource.minDistance = 100f;
        // Fully 3D sound. With minDistance 100, volume only starts to fall off beyond 100 units.
        audioSource.spatialBlend = 1f;
        return audioSource;
    }
}
