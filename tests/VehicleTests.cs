/*
 * Checks driving, sounds and helpers of the car code in isolation. NewVehicle assembles a Vehicle
 * by hand: a Rigidbody, a COG child, four WheelColliders with model transforms, rear drive, a
 * torque curve flat at 1, and a one-second clip named after each sound-bank field, so played clip
 * names identify the slot. NewIA gives a car a closed circuit with control disabled. The other
 * tests load the Cars/Car prefab or build a spline, a path follower and a track helper directly.
 */
using UnityEngine;
using Xunit;

public class VehicleTests
{
	/// <summary>
	/// Local position defaults to the parent's origin.
	/// </summary>
	static GameObject Child(GameObject _parent, Vector3 _pos = default)
	{
		GameObject go = new GameObject("c");
		go.transform.parent = _parent.transform;
		go.transform.localPosition = _pos;
		return go;
	}

	// A rear-drive Vehicle at the origin facing +z, each sound slot holding a one-second clip of its name.
	static Vehicle NewVehicle()
	{
		GameObject go = new GameObject("car");
		go.AddComponent<Rigidbody>();
		Vehicle v = go.AddComponent<Vehicle>();
		v.COG = Child(go).transform;
		WheelCollider[] w = new WheelCollider[4];
		Transform[] m = new Transform[4];
		for (int i = 0; i < 4; i++) { w[i] = Child(go).AddComponent<WheelCollider>(); m[i] = Child(go).transform; }
		v.Wheel_FL = w[0]; v.Wheel_FR = w[1]; v.Wheel_RL = w[2]; v.Wheel_RR = w[3];
		v.WheelModelFL = m[0]; v.WheelModelFR = m[1]; v.WheelModelRL = m[2]; v.WheelModelRR = m[3];
		v.carSpecs = new Vehicle.CarSpecs { WheelDrive = Vehicle.CarSpecs.WheelDriveType.Rear, torqueCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(50, 1)) };
		v.soundsBank = go.AddComponent<VehicleSoundsBank>();
		// Reflection fills every array field, so a new sound slot needs no change here; 44100
		// samples at 44100 Hz make each clip one second long.
		foreach (var f in typeof(VehicleSoundsBank).GetFields()) if (f.FieldType.IsArray) f.SetValue(v.soundsBank, new[] { AudioClip.Create(f.Name, 44100, 1, 44100, true, false) });
		Engine.Frames(2);
		return v;
	}

	// A closed circuit whose control points run straight along z through the origin.
	static CarIA NewIA(GameObject _car)
	{
		GameObject c = new GameObject("circuit");
		// Five points at x = 0 from z = -40 to 40, then two at x = 60 that close the loop back to
		// the start.
		for (int z = -40; z <= 40; z += 20) Child(c, new Vector3(0, 0, z));
		Child(c, new Vector3(60, 0, 40));
		Child(c, new Vector3(60, 0, -40));
		CarIA ia = _car.AddComponent<CarIA>();
		ia.hardCircuit = c.AddComponent<Circuit>();
		// With control off, CarIA gives the circuit and target point but does not drive the car.
		ia.controEnabled = false;
		return ia;
	}

	static string LastPlayed() { var p = SoundManager.Instance.played; return p[p.Count - 1].name; }

	[Fact]
	public void VehicleSteersDrivesAndBrakesItsOwnWheels()
	{
		TestHost.Reset();
		Vehicle v = NewVehicle();
		v.Steer(new Vector3(-1, 0, 0.2f));
		// Steering (-1, 0, 0.2) turns the front-left wheel to -30 degrees.
		Assert.Equal(-30f, v.Wheel_FL.steerAngle, 3);

		// Rear drive: half throttle puts 500 on the rear wheels and nothing on the front, which
		// implies 1000 at full throttle.
		v.Accelerate(0.5f);
		Assert.Equal(500f, v.Wheel_RL.motorTorque, 3);
		Assert.Equal(0f, v.Wheel_FL.motorTorque);
		v.carSpecs.WheelDrive = Vehicle.CarSpecs.WheelDriveType.Front;
		// Stop clears the rear torque before front-drive throttle is applied, and leaves no brake
		// on.
		v.Stop();
		v.Accelerate(1);
		Assert.Equal(1000f, v.Wheel_FR.motorTorque, 3);
		Assert.Equal(0f, v.Wheel_RR.motorTorque);
		Assert.Equal(0f, v.Wheel_RL.brakeTorque);

		// Turning the engine off stops the car on the next frame: engine brake, the rear scaled.
		v.TurnEngine(false);
		Engine.Frame();
		Assert.Contains(v.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "engineTurnOff");
		Assert.Equal(150f, v.Wheel_FL.brakeTorque);
		Assert.Equal(75f, v.Wheel_RL.brakeTorque);

		// Turned on at a standstill, the turn-on clip plays to its end before the idle loop.
		v.TurnEngine(true);
		// The turn-on clip is one second long: still playing after 30 frames, replaced by the idle
		// loop 40 frames later.
		Engine.Frames(30);
		Assert.Contains(v.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "engineTurnOn");
		Engine.Frames(40);
		Assert.Contains(v.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "engineIdle");
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TurboLastsItsDurationAndHitsSoundByImpact()
	{
		TestHost.Reset();
		Vehicle v = NewVehicle();
		// Turbo doubles torque from 1000 to 2000; it holds at 110 frames and is back to 1000 by
		// 125.
		v.StartCoroutine(v.TurboBoost());
		Assert.Equal("engineTurbo", LastPlayed());
		Engine.Frames(110);
		Assert.Equal(2000f, v.carSpecs.torque);
		Engine.Frames(15);
		Assert.Equal(1000f, v.carSpecs.torque);

		int count = SoundManager.Instance.played.Count;
		// A relative speed of 5 plays nothing, 15 plays mediumHit and 25 plays heavyHit.
		v.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, 0, 5) });
		Assert.Equal(count, SoundManager.Instance.played.Count);
		v.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, 15, 0) });
		Assert.Equal("mediumHit", LastPlayed());
		v.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, 0, 25) });
		Assert.Equal("heavyHit", LastPlayed());
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void DrivingHelpKeepsTheTurnNearTheAIAndPausesAfterAHit()
	{
		TestHost.Reset();
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Cars/Car"));
		// The car starts in the air, pitched up 10 degrees and turned 30 degrees left of +z,
		// moving forward at 10.
		go.transform.position = Vector3.up * 5;
		go.transform.rotation = Quaternion.Euler(-10, -30, 0);
		go.rigidbody.velocity = go.transform.forward * 10;
		SimpleCar car = go.GetComponent<SimpleCar>();
		car.drivingHelp = true;
		NewIA(go);
		go.SetActive(true);
		Engine.Frames(2);

		// On a rise, the AI heading +z: a full left turn is held 45 degrees off it, about 15 from the car's heading.
		car.Steer(Vector3.left);
		Assert.Equal(-15f, car.wheelAxis[0].colliders[0].steerAngle, 0);
		car.Accelerate(1);
		car.Stop();
		// Stop leaves no motor torque even right after full throttle.
		Assert.Equal(0f, car.wheelAxis[0].colliders[0].motorTorque);
		car.SendMessage("OnCollisionEnter", new Collision { collider = new GameObject("wall").AddComponent<BoxCollider>() });
		// A hit pauses the driving help for 2 seconds.
		Assert.Equal(2f, car.secondsToEnableDrivingHelp);
		for (int i = 0; i < 125; i++)
		{
			Engine.Frame();
			car.Steer(Vector3.left);
			// Still within the pause, the full left turn reaches the second front wheel unlimited
			// at -45.
			if (i == 110) Assert.Equal(-45f, car.wheelAxis[0].colliders[1].steerAngle, 2);
		}
		// By frame 125 the help is active again and holds the turn back to -15.
		Assert.Equal(-15f, car.wheelAxis[0].colliders[1].steerAngle, 0);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ShadowSitsOnTheGroundUnderTheCarShrinksWithHeightAndHidesOutOfRange()
	{
		TestHost.Reset();
		BoxCollider ground = new GameObject("ground").AddComponent<BoxCollider>();
		// The ground's top face lies at y = 0.
		ground.center = Vector3.down * 0.5f;
		ground.size = new Vector3(100, 1, 100);
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Cars/Car"));
		go.transform.position = new Vector3(5, 1, 0);
		go.SetActive(true);
		Transform shadow = go.GetComponentInChildren<SimpleCarRaycastShadow>().transform;
		Engine.Frames(2);
		Assert.True(shadow.position == new Vector3(5, 0.05f, 0));
		// At height 1 the shadow is 0.95 above its resting point, giving a scale of 1 - 0.95 / 3;
		// at height 2 this is 1 - 1.95 / 3, and at height 3 the shadow is hidden with zero scale.
		Assert.Equal(1 - 0.95f / 3, shadow.localScale.x, 4);
		go.transform.position = new Vector3(5, 2, 0);
		Engine.Frame();
		Assert.Equal(1 - 1.95f / 3, shadow.localScale.x, 4);
		go.transform.position = new Vector3(5, 3, 0);
		Engine.Frame();
		Assert.True(shadow.localScale == Vector3.zero);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void PathFollowerStopsAtDestOfTheSplineLength()
	{
		TestHost.Reset();
		UniSplineComponent spline = new GameObject("spline").AddComponent<UniSplineComponent>();
		spline.transform.position = new Vector3(3, 0, 0);
		// Points run 20 units along z, and the spline object is offset by 3 along x.
		spline.points.AddRange(new[] { Vector3.zero, new Vector3(0, 0, 10), new Vector3(0, 0, 20) });
		PathFollower f = new GameObject("f").AddComponent<PathFollower>();
		f.spline = spline;
		f.speed = 5;
		// dest 0.5 of the 20-unit length stops the follower at position 10, reached after about 5
		// units along the way.
		f.dest = 0.5f;
		Engine.Frames(60);
		Assert.Equal(5f, f.transform.position.z, 2);
		Engine.Frames(120);
		Assert.Equal(10f, f.position, 4);
		// The world position includes the spline's x offset of 3.
		Assert.True(f.transform.position == new Vector3(3, 0, 10));
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void TrackHelperNodesFollowTheCircuitAroundTheTarget()
	{
		TestHost.Reset();
		GameObject car = new GameObject("car");
		car.transform.position = new Vector3(0.5f, 1, 3);
		CarIA ia = NewIA(car);
		GameObject go = new GameObject("helper");
		go.SetActive(false);
		TrackHelper helper = go.AddComponent<TrackHelper>();
		helper.nodes = new Transform[4];
		for (int i = 0; i < 4; i++) helper.nodes[i] = Child(go).transform;
		go.SetActive(true);
		helper.SetTarget(ia);
		Engine.Frames(300);
		for (int i = 0; i < 4; i++)
		{
			// Node i sits on circuit point TargetPoint + i - 2, covering two points behind the
			// target, the target itself and one ahead, at the car's height of 1.
			Vector3 p = ia.hardCircuit.GetPoint(ia.TargetPoint + i - 2);
			Assert.True(helper.nodes[i].position == new Vector3(p.x, 1, p.z));
		}
		Assert.Empty(Engine.exceptions);
	}
}
