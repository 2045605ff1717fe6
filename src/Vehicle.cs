/*
 * Drives a four-wheeled physics car and its sounds. Start gathers the wheel colliders, rigidbody,
 * audio pool and clips, then requests the Running state. Update runs the exit and enter handlers
 * when the state has changed, then the per-frame handler. FixedUpdate applies drag, jump force and
 * levelling during the physics step. Steer, Accelerate, Stop, TurboBoost and ResetAt write
 * straight to the wheel colliders and rigidbody, and the per-frame handler reads the resulting
 * speed and wheel rpm to spin the wheel models and set engine pitch.
 */
using System;
using UnityEngine;

public class Vehicle : IVehicle
{
	/// <summary>
	/// Only Running has handlers, so Damaged, Dead and None leave Update and FixedUpdate doing
	/// nothing.
	/// </summary>
	protected enum State
	{
		Running,
		Damaged,
		Dead,
		None
	}
	
	private const float MIN_RIGIDBODY_VELOCITY = 1.0f;
	private const float minVerticalRotationAngle = 15;
	private const int MAX_AUDIO_SOURCES = 4;
	/// <summary>
	/// Number of equal speed bands the engine-pitch code splits the top speed into.
	/// </summary>
	private const int maxGear = 5;

	public VehicleSoundsBank soundsBank;
	private DirectionArrow directionArrow;

	public bool ShowCarVars = false;
	
	public WheelCollider Wheel_FL;
	public WheelCollider Wheel_FR;
	public WheelCollider Wheel_RR;
	public WheelCollider Wheel_RL;
	
	public Transform COG;
	public Transform WheelModelFL;
	public Transform WheelModelFR;
	public Transform WheelModelRR;
	public Transform WheelModelRL;
	public bool digitalAcceleration = false;
	public CarSpecs carSpecs;
	
	[HideInInspector]
	public bool usingBackDrive = false;
	
	/// <summary>
	/// Signed speed along the car's own forward axis, refreshed each physics step, and negative
	/// when rolling backwards.
	/// </summary>
	[HideInInspector]
	public float currentSpeed;
	
	protected Transform[] wheelTransforms;
	protected WheelCollider[] wheelColliders;
	protected Rigidbody cachedRigidbody;
	public Transform cachedTransform;
	/// <summary>
	/// Scales the torque-curve value in Accelerate; Start sets it to 1.
	/// </summary>
	protected float torqueFactor;
	private float verticalAxis;
	private float torqueModifier;
	private bool turboIsEnabled = false;
	/// <summary>
	/// Torque captured in Start, which TurboBoost writes back when a boost ends.
	/// </summary>
	private float originalTorqueValue;
	private float wheelFLRotation;
	private float wheelFRRotation;
	private float dragForce;
	private WheelHit wheelHit;
	private Vector3 forceOnJumps;
	[HideInInspector]
	public AudioSourcePool audioSourcePool;
	private AudioClip turnOnEngine;
	private AudioClip turnOffEngine;
	private AudioClip engineIdle;
	private AudioClip engineThrotle;
	private AudioClip engineClutch;
	private AudioClip engineTurbo;
	private AudioClip ambientSound;
	private AudioSource engineSoundSource;
	private AudioSource driftSoundSource;
	private AudioSource ambientalSoundSource;
	private int currentGear;
	private bool allowChangeGear;

	private float steerModifier = 1;
	public float steerDeathZone = 5;

	//soundSetup
	public int soundRollOffMinDistance = 50;
	public int soundRollOffMaxDistance = 250;
	private float maxPitchAtVelocity = 20;
	private float maxPitch = 1.5f;
	private float minPitch = 0.7f;
	private float minSpeed = 1;

	/// <summary>
	/// currentState holds the requested state, while previousState lags behind it until the next
	/// Update has run the exit and enter handlers.
	/// </summary>
	protected State currentState = State.None;
	protected State previousState = State.None;

	/// <summary>
	/// Serializable so Unity stores it with the component; its values are read each time they are
	/// used, so changing torque, as TurboBoost does, takes effect on the next Accelerate.
	/// </summary>
	[Serializable]
	public class CarSpecs
	{
		public enum WheelDriveType
		{
			Front,
			Rear,
			All
		}
		
		public AnimationCurve torqueCurve;
		public float torque = 1000;
		public CarSpecs.WheelDriveType WheelDrive;
		public float FrontTorqueMultiplier = 1;
		public float RearTorqueMultiplier = 1;
		public float turboMultiplier = 2;
		public float turboDuration = 2;
		public float maxSteerAngle = 30;
		public float maxSteerAnlgleMultiplier = 0.75f;
		public float speedToMaxAngleMultiplier = 30.0f;
		public float brakeForce = 300;
		public float rearBrakeMultiplier = 0.5f;
		public float engineBrake = 150;
		public float fakeTurnSpring = 500;
		public float fakeTurnDamping = 1000;
		public float dragCoefficent = 100;
		public float backDriveAcceleration = -0.6f;
		/// <summary>
		/// Multiplies world up while airborne, so a negative value pushes the car down.
		/// </summary>
		public float forceOnJumps = -100f;
		public float accelerometerImpulseModifier = 2500.0f;
		public float crashedDrag = 1.0f;
	}
	
	protected virtual void Awake ()
	{

	}

	// Use this for initialization
	protected virtual void Start ()
	{
		torqueFactor = 1.0f;
		wheelColliders = new WheelCollider[]{Wheel_FL, Wheel_FR, Wheel_RR, Wheel_RL};
		wheelTransforms = new Transform[] {WheelModelFL, WheelModelFR, WheelModelRL, WheelModelRR};
		// Needs a Rigidbody on this object. COG's local position is used as the body-space centre
		// of mass, which matches only when COG is a direct child of this object.
		cachedRigidbody = rigidbody;
		
		cachedRigidbody.centerOfMass = COG.localPosition;
		cachedTransform = transform;
		originalTorqueValue = carSpecs.torque;

		// Four sources on this object: the engine keeps one for its whole life, while each hit and
		// each turbo takes another.
		audioSourcePool = new AudioSourcePool(MAX_AUDIO_SOURCES, this.gameObject, true);

		directionArrow = GetComponent<DirectionArrow>();

		if (soundsBank != null) {
			turnOnEngine = soundsBank.getEngineTurnOn();
			turnOffEngine = soundsBank.getEngineTurnOff();
			engineThrotle = soundsBank.getEngineThrotle();
			engineIdle = soundsBank.getEngineIdle();
			engineClutch = soundsBank.getEngineChangeGear();
			engineTurbo = soundsBank.getEngineTurbo();
			ambientSound = soundsBank.getAmbient();
		}
		
		engineSoundSource = audioSourcePool.getAudioSource();
		
		// Only sets the request; OnRunningEnter runs on the first Update because previousState
		// starts as None.
		ChangeState(State.Running);
	}

	// Update is called once per frame
	protected virtual void Update ()
	{
		// Transitions are applied here rather than in ChangeState, so several requests in one
		// frame collapse into the last one, and exit always runs before enter.
		if (previousState != currentState) {
			switch (previousState) {
			case State.Running:
				OnRunningExit();
				break;
			}
			
			switch (currentState) {
			case State.Running:
				OnRunningEnter();
				break;
			}
			
			previousState = currentState;
		}
		
		switch (currentState) {
		case State.Running:
			OnRunningUpdate();
			break;
		}
	}

	/// <summary>
	/// Physics work happens only while Running.
	/// </summary>
	void FixedUpdate ()
	{
		switch (currentState) {
		case State.Running:
			OnRunningFixedUpdate();
			break;
		}
	}

	protected virtual void OnCollisionEnter ( Collision collision )
	{
		if (soundsBank != null) {
			// Squared relative speed above 500 (about 22.4 units per second) gives a heavy hit,
			// and above 100 (10 units per second) a medium one; slower contacts make no sound.
			if (collision.relativeVelocity.sqrMagnitude > 500.0f) {
				AudioClip hitSound = soundsBank.getHeavyHit();
				if (hitSound != null) {
					AudioSource source = audioSourcePool.getAudioSource();
					PrepareAudioSource(ref source, false);
					SoundManager.Instance.Play3DSound(hitSound, source);
				}
			} else if (collision.relativeVelocity.sqrMagnitude > 100.0f) {
				if (collision.relativeVelocity.sqrMagnitude < 500.0f) {
					AudioClip hitSound = soundsBank.getMediumHit();
					if (hitSound != null) {
						AudioSource source = audioSourcePool.getAudioSource();
						PrepareAudioSource(ref source, false);
						SoundManager.Instance.Play3DSound(hitSound, source);
					}
				}
			}
		}
	}

	void ChangeState ( State _state )
	{
		currentState = _state;
	}
	
	/// <summary>
	/// Runs once on leaving Running, for example after TurnEngine(false). The turn-off clip goes
	/// onto the engine source, the ambient loop stops only if its source still holds the ambient
	/// clip, and Stop releases torque and brakes the wheels.
	/// </summary>
	void OnRunningExit ()
	{
		if (turnOffEngine != null) {
			PrepareAudioSource(ref engineSoundSource, false);
			SoundManager.Instance.Play3DSound(turnOffEngine, engineSoundSource);
		}

		if (ambientSound != null && ambientalSoundSource != null && ambientalSoundSource.clip == ambientSound) {
			ambientalSoundSource.loop = false;
			ambientalSoundSource.Stop();
			ambientalSoundSource = null;
		}

		// Only a still looping engine sound is stopped, so the turn-off clip played above goes on.
		if (engineSoundSource != null && engineSoundSource.loop) {
			engineSoundSource.loop = false;
			engineSoundSource.Stop();
		}

		Stop();

		if (directionArrow != null) {
			directionArrow.ActivateDirectionArrow(false);
		}
	}
	
	/// <summary>
	/// Reuses the ambient source if it still carries the ambient clip, otherwise takes a new one
	/// from the pool, and sets it to loop.
	/// </summary>
	void OnRunningEnter ()
	{
		if (turnOnEngine != null) {
			PrepareAudioSource(ref engineSoundSource, false);
			SoundManager.Instance.Play3DSound(turnOnEngine, engineSoundSource);
		}

		if (ambientSound != null) {
			if(ambientalSoundSource == null || ambientalSoundSource.clip != ambientSound) {
				ambientalSoundSource = audioSourcePool.getAudioSource();
			}
			PrepareAudioSource(ref ambientalSoundSource, true);
			SoundManager.Instance.Play3DSound(ambientSound, ambientalSoundSource);
		}
	}

	void OnRunningFixedUpdate ()
	{
		// Velocity converted into local space, of which only the forward part counts as speed.
		currentSpeed = cachedTransform.InverseTransformDirection(cachedRigidbody.velocity).z;

		if (usingBackDrive) {
			torqueModifier *= 0.25f;
		}

		// Drag applies only while the driven wheels touch the ground and grows with the square of
		// speed: a coefficient of 100 at 3 units per second gives 900 against the direction of
		// travel.
		switch (carSpecs.WheelDrive) {
		case CarSpecs.WheelDriveType.Front:
			if (Wheel_FL.isGrounded && Wheel_FR.isGrounded) {
				dragForce = carSpecs.dragCoefficent * currentSpeed * currentSpeed;
			} else {
				dragForce = 0.0f;
			}
			break;
			
		case CarSpecs.WheelDriveType.Rear:
			if (Wheel_RL.isGrounded && Wheel_RR.isGrounded) {
				dragForce = carSpecs.dragCoefficent * currentSpeed * currentSpeed;
			} else {
				dragForce = 0.0f;
			}
			break;
			
		case CarSpecs.WheelDriveType.All:
			if (Wheel_FL.isGrounded && Wheel_FR.isGrounded && Wheel_RL.isGrounded && Wheel_RR.isGrounded) {
				dragForce = carSpecs.dragCoefficent * currentSpeed * currentSpeed;
			} else {
				dragForce = 0.0f;
			}
			break;
		}
		
		forceOnJumps = Vector3.up;

		// The car counts as airborne when both front wheels or both rear wheels are off the
		// ground.
		if ((!Wheel_FL.isGrounded && !Wheel_FR.isGrounded) || (!Wheel_RL.isGrounded && !Wheel_RR.isGrounded)) {
			RaycastHit hit;
			float factor = 0f;
			if (Physics.Raycast (cachedTransform.position, Vector3.down, out hit, Mathf.Infinity)) {
				// Height above the ground below, minus 1.6 and clamped to 0..1. At 2.1 the factor
				// is 0.5, so the default forceOnJumps of -100 pushes down by 50. With no hit the
				// factor stays 0.
				factor = Mathf.Abs (cachedTransform.position.y - hit.point.y) - 1.6f;
				factor = factor < 0 ? 0 : factor;
				factor = factor > 1 ? 1 : factor;
			}

			forceOnJumps *= carSpecs.forceOnJumps * factor;
		
			// Turns the car toward its own heading flattened onto the horizontal, straightening
			// pitch and roll while in the air.
			Vector3 vec = new Vector3(cachedTransform.forward.x, 0, cachedTransform.forward.z);
			vec.Normalize ();
			cachedRigidbody.MoveRotation (Quaternion.Lerp(cachedRigidbody.transform.rotation, Quaternion.LookRotation (vec), Time.deltaTime * 2));
		} else {
			forceOnJumps = Vector3.zero;
		}

		// Drag follows the sign of forward speed, so it also brakes the car in reverse.
		cachedRigidbody.AddForce(-dragForce * cachedTransform.forward * Mathf.Sign(currentSpeed) + forceOnJumps);
	}

	void OnRunningUpdate ()
	{
		// rpm / 60 * 360 gives degrees per second, so 120 rpm over a 0.02 s frame turns the model
		// 14.4 degrees.
		WheelModelRL.Rotate(Vector3.right, Wheel_RL.rpm / 60.0f * 360.0f * Time.deltaTime, Space.Self);
		WheelModelRR.Rotate(Vector3.right, Wheel_RR.rpm / 60.0f * 360.0f * Time.deltaTime, Space.Self);

		// Each front wheel keeps its own spin angle, wrapped into 0..360, and rebuilds its whole
		// rotation with the steer angle every frame, so steering never accumulates.
		wheelFLRotation = Mathf.Repeat(wheelFLRotation + Time.deltaTime * Wheel_FL.rpm * 360.0f / 60.0f, 360.0f);
		WheelModelFL.localRotation = Quaternion.Euler(wheelFLRotation, Wheel_FL.steerAngle, 0.0f);
		wheelFRRotation = Mathf.Repeat(wheelFRRotation + Time.deltaTime * Wheel_FR.rpm * 360.0f / 60.0f, 360.0f);
		WheelModelFR.localRotation = Quaternion.Euler(wheelFRRotation, Wheel_FR.steerAngle, 0.0f);

		PlaceWheelModel(Wheel_FL, WheelModelFL);
		PlaceWheelModel(Wheel_FR, WheelModelFR);
		PlaceWheelModel(Wheel_RL, WheelModelRL);
		PlaceWheelModel(Wheel_RR, WheelModelRR);

		// Above minSpeed the throttle loop plays, and restarting it resets the tracked gear.
		if (currentSpeed > minSpeed) {
			if (engineSoundSource.clip != engineThrotle || !engineSoundSource.isPlaying) {
				PrepareAudioSource(ref engineSoundSource, true);
				SoundManager.Instance.Play3DSound(engineThrotle, engineSoundSource);
				currentGear = 0;
			} else {
				// Top speed is the time of the torque curve's last key. With 50 and five gears
				// each band is 10: at 23 the gear is 2, progress is 0.3 and pitch is 0.7*0.7 +
				// 1.5*0.3 = 0.94. A speed on a band edge gives progress 0, which is treated as 1.
				float topSpeed = carSpecs.torqueCurve[carSpecs.torqueCurve.length - 1].time;
				float gearRange = topSpeed / maxGear;

				int gear = (int)(currentSpeed / gearRange);
				gear = gear < maxGear ? gear : maxGear - 1;

				bool gearChanged = false;
				if (currentGear != gear) {
					currentGear = gear;
					gearChanged = true;
				}

				float limitedSpeed = currentSpeed > topSpeed ? topSpeed - 0.1f : currentSpeed;
				float gearProgress = limitedSpeed % gearRange / gearRange;
				gearProgress = gearProgress > 0 ? gearProgress : 1;

				// With gear changes off, pitch rises once across the whole range: at 23 of 50
				// progress is 0.46 and pitch is about 1.07.
				if (!allowChangeGear) {
					gearProgress = currentSpeed / topSpeed;
					gearProgress = gearProgress > 1 ? 1 : gearProgress;
				}

				float pitch = minPitch * (1 - gearProgress) + maxPitch * gearProgress;

				if (gearChanged && allowChangeGear) {
					engineSoundSource.PlayOneShot(engineClutch);
				}

				engineSoundSource.pitch = Mathf.Clamp(pitch, minPitch, maxPitch);
			}
		} else if (engineSoundSource.clip != engineIdle && (engineSoundSource.loop || !engineSoundSource.isPlaying)) {
			// A clip played once, such as the turn-on, is heard to its end before the idle loop.
			PrepareAudioSource(ref engineSoundSource, true);
			SoundManager.Instance.Play3DSound(engineIdle, engineSoundSource);
		}
	}

	/// <summary>
	/// Casts from the wheel down its own axis, over suspension travel plus radius, against the
	/// Default layer only. On a hit the model sits one radius above the contact; otherwise it hangs
	/// at full suspension extension. A disabled collider lifts the model 0.25 up in world space.
	/// </summary>
	void PlaceWheelModel ( WheelCollider _wheel, Transform _model )
	{
		Transform wheelTransform = _wheel.transform;

		if (_wheel.enabled) {
			RaycastHit hit;
			if (Physics.Raycast(wheelTransform.position, -wheelTransform.up, out hit, _wheel.suspensionDistance + _wheel.radius, 1 << LayerMask.NameToLayer("Default"))) {
				_model.position = hit.point + wheelTransform.up * _wheel.radius;
			} else {
				_model.position = wheelTransform.position - wheelTransform.up * _wheel.suspensionDistance;
			}
		} else {
			_model.position = wheelTransform.position + Vector3.up * 0.25f;
		}
	}

	/// <summary>
	/// Projects the target onto the car's plane and takes its signed angle from forward around the
	/// car's up. The wheels are clamped to maxSteerAngle, but the turning torque uses the unclamped
	/// angle: with defaults, a 45-degree target steers the wheels 30 and adds 500*45 = 22500 about
	/// world up, less 1000 times angular velocity.
	/// </summary>
	public override void Steer ( Vector3 _turnTo)
	{
		_turnTo = BravoMaths.VectorProjectionOverPlane(_turnTo, cachedTransform.up);
		float angle = BravoMaths.GetSignedAngle(cachedTransform.up, cachedTransform.forward, _turnTo);
		float angleOver = Mathf.Clamp(angle, -carSpecs.maxSteerAngle, carSpecs.maxSteerAngle);

		steerModifier = 1;

		Wheel_FR.steerAngle = angleOver * steerModifier;
		Wheel_FL.steerAngle = angleOver * steerModifier;
		cachedRigidbody.AddTorque(Vector3.up * carSpecs.fakeTurnSpring * angle - carSpecs.fakeTurnDamping * cachedRigidbody.angularVelocity);
		Debug.DrawLine(cachedTransform.position, cachedTransform.position + _turnTo, Color.red);
	}
	
	/// <summary>
	/// Samples the torque curve at the current speed and releases every brake before driving. With
	/// torque 1000, a curve value of 0.8, multipliers of 1 and input 1, each driven wheel gets 800.
	/// </summary>
	public override void Accelerate ( float accelerationMultiplier )
	{
		torqueModifier = carSpecs.torqueCurve.Evaluate(currentSpeed) * torqueFactor;

		foreach (WheelCollider wheelCollider in wheelColliders) {
			wheelCollider.brakeTorque = 0;
		}

		if (carSpecs.WheelDrive == CarSpecs.WheelDriveType.Front || carSpecs.WheelDrive == CarSpecs.WheelDriveType.All) {
			Wheel_FR.motorTorque = carSpecs.torque * carSpecs.FrontTorqueMultiplier * accelerationMultiplier * torqueModifier;
			Wheel_FL.motorTorque = carSpecs.torque * carSpecs.FrontTorqueMultiplier * accelerationMultiplier * torqueModifier;
		}

		if (carSpecs.WheelDrive == CarSpecs.WheelDriveType.Rear || carSpecs.WheelDrive == CarSpecs.WheelDriveType.All) {
			Wheel_RL.motorTorque = carSpecs.torque * carSpecs.RearTorqueMultiplier * accelerationMultiplier * torqueModifier;
			Wheel_RR.motorTorque = carSpecs.torque * carSpecs.RearTorqueMultiplier * accelerationMultiplier * torqueModifier;
		}
	}

	/// <summary>
	/// Front wheels get the full engine brake and rear wheels a scaled one, 150 and 75 with
	/// defaults. Steering is zeroed on both the colliders and the models.
	/// </summary>
	public override void Stop ()
	{
		Wheel_FL.motorTorque = 0.0f;
		Wheel_FL.steerAngle = 0.0f;
		Wheel_FL.brakeTorque = carSpecs.engineBrake;
		
		Wheel_FR.motorTorque = 0.0f;
		Wheel_FR.steerAngle = 0.0f;
		Wheel_FR.brakeTorque = carSpecs.engineBrake;
		
		Wheel_RL.motorTorque = 0.0f;
		Wheel_RL.steerAngle = 0.0f;
		Wheel_RL.brakeTorque = carSpecs.engineBrake * carSpecs.rearBrakeMultiplier;
		
		Wheel_RR.motorTorque = 0.0f;
		Wheel_RR.steerAngle = 0.0f;
		Wheel_RR.brakeTorque = carSpecs.engineBrake * carSpecs.rearBrakeMultiplier;
		
		WheelModelFL.localEulerAngles = new Vector3(WheelModelFL.localEulerAngles.x, 0.0f, WheelModelFL.localEulerAngles.z);
		WheelModelFR.localEulerAngles = new Vector3(WheelModelFR.localEulerAngles.x, 0.0f, WheelModelFR.localEulerAngles.z);
	}

	/// <summary>
	/// Only requests the state; the handlers run on the next Update.
	/// </summary>
	public void TurnEngine ( bool _on )
	{
		if ( _on ) {
			ChangeState(State.Running);
		} else {		
			ChangeState(State.None);		
		}	
	}

	float VelocityPitch ()
	{
		float pitch = Mathf.Abs(currentSpeed - minSpeed) * (maxPitch - minPitch) / (maxPitchAtVelocity - minPitch) + minPitch - currentGear * 0.5f;
		return pitch;
	}

	/// <summary>
	/// Resets pitch to 1 each time, so callers that want another pitch set it afterwards, as the
	/// engine loop does.
	/// </summary>
	public void PrepareAudioSource ( ref AudioSource _source, bool _loop )
	{
		_source.playOnAwake = false;
		_source.loop = _loop;
		_source.pitch = 1.0f;
		_source.rolloffMode = AudioRolloffMode.Linear;
		_source.minDistance = soundRollOffMinDistance;
		_source.maxDistance = soundRollOffMaxDistance;
	}

	/// <summary>
	/// Run as a coroutine. Torque is multiplied only when no boost is on, but every call still
	/// restores the torque after its own wait.
	/// </summary>
	public System.Collections.IEnumerator TurboBoost()
	{
		if (!turboIsEnabled) {
			carSpecs.torque *= carSpecs.turboMultiplier;
			turboIsEnabled = true;

			if (engineTurbo != null) {
				AudioSource turboSource = audioSourcePool.getAudioSource();
				PrepareAudioSource(ref turboSource, false);
				SoundManager.Instance.Play3DSound(engineTurbo, turboSource);
			}
		}

		// Restores the value saved in Start, not the value from just before the boost.
		yield return new WaitForSeconds(carSpecs.turboDuration);
		carSpecs.torque = originalTorqueValue;
		turboIsEnabled = false;
	}

	public void ResetAt ( Vector3 _position, Quaternion _orientation ) 
	{
		// Velocities are cleared and the body is kinematic while its pose is set, then made
		// dynamic again, so it starts from rest; Stop then releases torque and brakes.
		cachedRigidbody.velocity = Vector3.zero;
		cachedRigidbody.angularVelocity = Vector3.zero;
		cachedRigidbody.isKinematic = true;
		cachedTransform.position = _position;
		cachedTransform.rotation = _orientation;
		cachedRigidbody.isKinematic = false;
		Stop();
	}

	/// <summary>
	/// Same rule as in Start: COG must be a direct child for its local position to match body
	/// space.
	/// </summary>
	protected void resetCenterOfMass ()
	{
		cachedRigidbody.centerOfMass = COG.localPosition;
	}

	public float GetCurrentSpeed ()
	{
		return currentSpeed;
	}
}
