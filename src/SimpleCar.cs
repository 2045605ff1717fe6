/*
 * Drives a car through Unity WheelColliders and keeps its models, sounds and effects in step.
 * Steer, Accelerate and Stop write steer angle, motor torque and brake torque to the front and
 * rear axles. Update spins and lowers the wheel models, eases engine pitch, toggles squeal and
 * smoke, and recasts the floor ray. FixedUpdate refreshes currentSpeed and that same ray, whose
 * hit Steer and SimpleCarRaycastShadow both read. OnCollisionEnter plays hit effects and restarts
 * the driving-help pause that Steer counts down.
 */
using UnityEngine;
using System;

public class SimpleCar : IVehicle {

    private const float MAX_WHEEL_AXIS = 45;

    [Serializable]
    public class WheelsAxis {
        public WheelCollider[] colliders;
        public Transform[] models;
        [HideInInspector]
        public float rotation;
    }

    /// <summary>
    /// Indexes wheelAxis, which must hold at least two axles; only Front steers and gets motor
    /// torque.
    /// </summary>
    public enum WheelsPosition {
        Front,
        Rear,
    }

    /// <summary>
    /// Its localPosition becomes the centre of mass, which matches the car's local space only if CM
    /// is a direct child of the car.
    /// </summary>
    public Transform CM;

    public float topSpeed;
    public float currentSpeed;
    public AnimationCurve torqueCurve;

    /// <summary>
    /// Cast down from 0.6 above the car, against the Default layer only.
    /// </summary>
    [HideInInspector]
    public Ray floorRay;
    [HideInInspector]
    public RaycastHit floorHit;
    [HideInInspector]
    public bool floorCollision;

    public AudioClip engineSound;
    public AudioClip squidSound;
    public AudioClip[] hitSounds;

    public GameObject hitParticlesPrefab;

    public ParticleSystem smokeEmitter;

    public WheelsAxis[] wheelAxis = new WheelsAxis[2];
    public float pushForce = 100f;

    private AudioSource engineSoundSource;
    private AudioSource squidSoundSource;
    private AudioSourcePool audioSourcePool;

    private float tmpSlide = 1;
    private float tmpAng0 = 30;
    private float tmpAng1 = 60;


    private void Start() {

        floorRay = new Ray(transform.position, -Vector3.up);

        //Setup engine sound
        if (engineSound != null) {

            //Add and setup engine audio source
            engineSoundSource = gameObject.AddComponent<AudioSource>();
            SetupAudioSource(engineSoundSource);

            // Set after SetupAudioSource, which turns looping off.
            engineSoundSource.loop = true;

            //Play engine sound
            SoundManager.Instance.Play3DSound(engineSound, engineSoundSource);

            //Put it in a different time in the clip
            engineSoundSource.time = UnityEngine.Random.Range(0, engineSound.length);

        }

        //Squealing
        if (squidSound != null) {

            squidSoundSource = gameObject.AddComponent<AudioSource>();
            SetupAudioSource(squidSoundSource);
        }

        // The four sources fetched below get the same falloff settings as the engine and squeal
        // sources.
        audioSourcePool = new AudioSourcePool(4, gameObject, true);

        for (int i = 0; i < 4; i++) {
            SetupAudioSource(audioSourcePool.getAudioSource());
        }

        //Set center of mass
        rigidbody.centerOfMass = CM.transform.localPosition;

    }

    /// <summary>
    /// At 600 rpm and a 0.02 s frame a wheel turns 10 * 0.02 * 360 = 72 degrees; each axle's first
    /// collider sets the spin and yaw for all of its models.
    /// </summary>
    private void Update() {

        //Rotate wheels
        for (int i = 0; i < wheelAxis.Length; i++) {

            //Rotate wheels axis
            wheelAxis[i].rotation = Mathf.Repeat(wheelAxis[i].rotation + wheelAxis[i].colliders[0].rpm / 60 * Time.deltaTime * 360, 360);

            foreach (Transform _model in wheelAxis[i].models) {

                _model.localRotation = Quaternion.Euler(wheelAxis[i].rotation, wheelAxis[i].colliders[0].steerAngle, 0);
            }

        }


        // Wheel-height placement runs only at quality level 3 or above.
        if (QualitySettings.GetQualityLevel() >= 3) {
            //Calc wheels height
            for (int i = 0; i < wheelAxis.Length; i++) {

                for (int j = 0; j < wheelAxis[i].models.Length; j++) {

                    WheelCollider _wheel = wheelAxis[i].colliders[j];
                    Transform _model = wheelAxis[i].models[j];

                    //Raycast to calculate the wheel height
                    RaycastHit hit;

                    // On a hit within suspension plus radius the model sits one radius above the
                    // contact; otherwise it hangs at full suspension extension.
                    if (Physics.Raycast(_wheel.transform.position, -_wheel.transform.up, out hit, _wheel.suspensionDistance + _wheel.radius)) {

                        _model.position = hit.point + _wheel.transform.up * _wheel.radius;

                    }
                    else {

                        _model.position = _wheel.transform.position - _wheel.transform.up * _wheel.suspensionDistance;

                    }

                }
            }
        }
        

        if (engineSoundSource != null) {

            const float t = 0.01f;

            const float minPitch = 0.75f;
            const float maxPitch = 2;

            // Eases pitch 1% per frame toward twice the speed ratio, clamped to 0.75..2: at half
            // top speed the target is 1, so a pitch of 0.75 becomes 0.7525.
            engineSoundSource.pitch = (Mathf.Clamp(currentSpeed / topSpeed * maxPitch, minPitch, maxPitch) * t) + engineSoundSource.pitch * (1 - t);
            engineSoundSource.volume = Mathf.Clamp(currentSpeed / topSpeed, 0.2f, 1);
        }

        //Squealing sound
        if (squidSoundSource != null) {

            float _angle = Vector3.Angle(transform.forward, rigidbody.velocity);

            // Squeal starts above 15 degrees of slip at over 1 unit/s and stops below 5 degrees or
            // under 1 unit/s; between 5 and 15 degrees it keeps its current state.
            if (squidSoundSource.isPlaying) {

                if (_angle < 5 || currentSpeed < 1) {
                    squidSoundSource.Stop();
                }

            }
            else {

                if (_angle > 15 && currentSpeed > 1) {
                    SoundManager.Instance.Play3DSound(squidSound, squidSoundSource);
                }
            }
        }

        //Shadow raycast
        floorRay.origin = transform.position + Vector3.up * 0.6f;
        floorCollision = Physics.Raycast(floorRay, out floorHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Default"));
        //Smoke emitter
        if (smokeEmitter != null) {

            // floorHit.distance is measured from the ray origin, which is 0.6 above the car, and
            // compared with a 0.25 threshold.
            if (smokeEmitter.enableEmission) {

                if (floorHit.distance > 0.25f) {
                    smokeEmitter.enableEmission = false;
                }

            }
            else {

                if (floorHit.distance < 0.25f) {
                    smokeEmitter.enableEmission = true;
                }

            }

        }

    }

    /// <summary>
    /// True if any collider on any axle is grounded.
    /// </summary>
    private bool IsGrounded() {

        for (int i = 0; i < wheelAxis.Length; i++) {

            foreach (WheelCollider _wheel in wheelAxis[i].colliders) {

                if (_wheel.isGrounded) return true;
            }
        }

        return false;

    }

    private void FixedUpdate() {
        currentSpeed = rigidbody.velocity.magnitude;

        //Shadow raycast
        floorRay.origin = transform.position + Vector3.up * 0.6f;
        floorCollision = Physics.Raycast(floorRay, out floorHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Default"));
    }

    /// <summary>
    /// Turns the front wheels toward world direction _turnTo in stages: optional driving help, a
    /// slide limit against the velocity, projection onto the car's plane and a ±45 degree clamp,
    /// plus a speed-scaled yaw torque.
    /// </summary>
    public override void Steer(Vector3 _turnTo) {

        if (drivingHelp) {

            // OnCollisionEnter sets a 2 second pause, which counts down by deltaTime on each call.
            if (secondsToEnableDrivingHelp > 0) {
                DebugDrawer.Instance.DrawPoint(transform.position + Vector3.up * 1, Color.red);
                secondsToEnableDrivingHelp -= Time.deltaTime;
            }
            else {
                Vector3 _forward = GetComponent<CarIA>().GetBestDir();

                // Flattens the AI's direction onto the horizontal plane.
                _forward.y = 0;

                // The requested direction may stray at most 45 degrees from the helper direction.
                float _angle = Mathf.Clamp(BravoMaths.GetSignedAngle(Vector3.up, _forward, _turnTo), -MAX_WHEEL_AXIS, MAX_WHEEL_AXIS);

                _turnTo = Quaternion.AngleAxis(_angle, Vector3.up) * _forward;

                DebugDrawer.Instance.DrawVector(transform.position, _forward, Color.white);
            }

        }

        float velAngle = BravoMaths.GetSignedAngle(Vector3.up, rigidbody.velocity, _turnTo);

        // With the defaults 30, 60 and 1, a velAngle of 50 gives 30 + min(20, 30) = 50, which is
        // unchanged, while 80 gives 30 + 30 = 60, so the target becomes the velocity rotated 60
        // degrees; the negative branch mirrors this.
        if (velAngle > tmpAng0) {
            _turnTo = Quaternion.AngleAxis(tmpAng0 + Mathf.Clamp((velAngle - tmpAng0) * tmpSlide, 0, tmpAng1 - tmpAng0), Vector3.up) * rigidbody.velocity;
        }
        else if (velAngle < -tmpAng0) {
            _turnTo = Quaternion.AngleAxis(-tmpAng0 + Mathf.Clamp((velAngle + tmpAng0) * tmpSlide, -(tmpAng1 - tmpAng0), 0), Vector3.up) * rigidbody.velocity;
        }


        _turnTo = BravoMaths.VectorProjectionOverPlane(_turnTo, transform.up);


        float _turnAngle = BravoMaths.GetSignedAngle(transform.up, transform.forward, _turnTo);
        // The wheels get the clamped angle; the torque below uses the unclamped one.
        float _finalSteer = Mathf.Clamp(_turnAngle, -MAX_WHEEL_AXIS, MAX_WHEEL_AXIS);

        foreach (WheelCollider _wheel in wheelAxis[(int)WheelsPosition.Front].colliders) {
            _wheel.steerAngle = _finalSteer;
        }
        Vector3 up = floorHit.distance < 0.25f ? floorHit.normal : transform.up;
        // Reaches full strength at 20 units/s (0.05 per unit/s); the angular-velocity term damps
        // spin.
        float upForce = Mathf.Clamp(currentSpeed * 0.05f, 0, 1);
        rigidbody.AddTorque(up * 0.01f * _turnAngle * upForce - 0.02f * rigidbody.angularVelocity);

    }

    public override void Accelerate(float accelerationMultiplier) {

        // pushForce 100 with a curve value of 0.5 at half top speed gives 50, times the
        // multiplier, on the front wheels; the rear wheels only have their brakes released.
        float finalPush = pushForce * torqueCurve.Evaluate(currentSpeed / topSpeed);

        foreach (WheelCollider _wheel in wheelAxis[(int)WheelsPosition.Rear].colliders) {
            _wheel.brakeTorque = 0;
        }

        foreach (WheelCollider _wheel in wheelAxis[(int)WheelsPosition.Front].colliders) {
            _wheel.motorTorque = finalPush * accelerationMultiplier;
            _wheel.brakeTorque = 0;
        }
    }

    /// <summary>
    /// Brakes all wheels at 75% of pushForce, cuts motor torque and centres the steering.
    /// </summary>
    public override void Stop() {

        // Brakes stay on until Accelerate clears them.
        foreach (WheelCollider _wheel in wheelAxis[(int)WheelsPosition.Rear].colliders) {
            _wheel.motorTorque = 0;
            _wheel.brakeTorque = pushForce * 0.75f;
        }

        foreach (WheelCollider _wheel in wheelAxis[(int)WheelsPosition.Front].colliders) {
            _wheel.motorTorque = 0;
            _wheel.brakeTorque = pushForce * 0.75f;
            _wheel.steerAngle = 0;
        }

    }

    public override float GetSteerAngle() {
        // Sign is flipped relative to the first front collider.
        return -wheelAxis[(int)WheelsPosition.Front].colliders[0].steerAngle;
    }


    #region Events


    private void SetupAudioSource(AudioSource _audioSource) {

        _audioSource.loop = false;
        _audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
        _audioSource.minDistance = 0.8855753f;
        _audioSource.maxDistance = 3.474317f;
    }


    /// <summary>
    /// A first contact below the car's local origin skips sound, particles and the help pause.
    /// </summary>
    private void OnCollisionEnter(Collision _collision) {

        if (_collision.contacts.Length > 0) {
            if (transform.InverseTransformPoint(_collision.contacts[0].point).y < 0) {
                return;
            }
        }

        // Hits on wheel colliders and on other vehicles do not pause driving help.
        if (drivingHelp && _collision.collider.gameObject.layer != LayerMask.NameToLayer("WheelColliders") && _collision.collider.GetComponent<IVehicle>() == null) {
            secondsToEnableDrivingHelp = 2;
        }

        if (hitSounds != null && hitSounds.Length > 0) {
            // Integer Random.Range excludes its upper bound, so every clip index is reachable.
            SoundManager.Instance.Play3DSound(hitSounds[UnityEngine.Random.Range(0, hitSounds.Length)], audioSourcePool.getAudioSource());
        }

        if (hitParticlesPrefab != null) {

            // Needs a relative speed above about 1.41, and starts one pooled particle system per
            // contact.
            if (_collision.relativeVelocity.sqrMagnitude > 2) {

                foreach (ContactPoint _contact in _collision.contacts) {

                    ParticleSystem _ps = PoolManager.Get(hitParticlesPrefab, _contact.point, transform.rotation).particleSystem;

                    _ps.gameObject.SetActive(true);

                    _ps.Play();
                }
            }
        }

    }
    #endregion Events


    public void setFrontStiffness(float _value) { 
        
        foreach (WheelCollider _wheel in wheelAxis[(int)WheelsPosition.Front].colliders) {
            // WheelFrictionCurve is a struct, so the edited copy must be assigned back.
            WheelFrictionCurve wheelFriction = _wheel.sidewaysFriction;
            wheelFriction.stiffness = _value;
            _wheel.sidewaysFriction = wheelFriction;
        }
    }

    public void setRearStiffness(float _value) {

        foreach (WheelCollider _wheel in wheelAxis[(int)WheelsPosition.Rear].colliders) {
            WheelFrictionCurve wheelFriction = _wheel.sidewaysFriction;
            wheelFriction.stiffness = _value;
            _wheel.sidewaysFriction = wheelFriction;
        }
    }

    /// <summary>
    /// Sets forward friction on every axle.
    /// </summary>
    public void setForwardStiffness(float _value) {

        for (int i = 0; i < wheelAxis.Length; i++) {

            foreach (WheelCollider _wheel in wheelAxis[i].colliders) {
                WheelFrictionCurve wheelFriction = _wheel.forwardFriction;
                wheelFriction.stiffness = _value;
                _wheel.forwardFriction = wheelFriction;
            }
        }
    }
}
