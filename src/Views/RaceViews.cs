/*
 * Builds the race's objects in code rather than from asset files. Register pairs each path with an
 * object, and "Cars/Car" is the path TRN2Utils.CreateCar loads. Each public builder returns a new
 * inactive root with its children made and the references between them filled in, for the caller
 * to activate or hand on. The Child helpers create a named object under a parent and, in the
 * generic form, add a component to it in one step.
 */
using UnityEngine;

/// <summary>
/// The race's prefabs as code: the ones loaded by path are registered, the ones RaceState takes
/// through its serialized fields are built by the public builders for the host to hand in.
/// </summary>
public static class RaceViews
{
	public static void Register()
	{
		Resources.Register("GhostTrail", Inactive(new GameObject("GhostTrail")));
		Resources.Register("Cars/Car", BuildCar());
	}
	
	/// <summary>
	/// Deactivates and returns the same object, so a new GameObject can be wrapped inline.
	/// </summary>
	static GameObject Inactive(GameObject _go)
	{
		_go.SetActive(false);
		return _go;
	}
	
	/// <summary>
	/// Setting transform.parent keeps the world pose, so a child made under a parent moved off the
	/// origin would get a local offset; every parent here is still at the origin when its children
	/// are made.
	/// </summary>
	static GameObject Child(GameObject _parent, string _name)
	{
		GameObject go = new GameObject(_name);
		go.transform.parent = _parent.transform;
		return go;
	}
	
	static T Child<T>(GameObject _parent, string _name) where T : Component
	{
		return Child(_parent, _name).AddComponent<T>();
	}
	
	static BravoText Text(GameObject _parent, string _name)
	{
		return Child<BravoText>(_parent, _name);
	}
	
	public static GameObject BuildDisplay()
	{
		GameObject root = new GameObject("Display");
		// Deactivated before any component is added, so the Awake and OnEnable of Display and of
		// every child wait until the fields below are set and the root is activated.
		root.SetActive(false);
		Display display = root.AddComponent<Display>();
		
		display.hud = Child<RaceHud>(root, "Hud");
		display.hud.pauseButton = Child<BoundingBoxButton>(display.hud.gameObject, "PauseButton");
		display.hud.resetButton = Child<BoundingBoxButton>(display.hud.gameObject, "ResetButton");
		display.hud.timeText = Text(display.hud.gameObject, "Time");
		// Each panel is switched off on its own as well, so activating the root turns on only the
		// camera, and each panel stays hidden until its own object is enabled.
		display.hud.gameObject.SetActive(false);
		
		display.hudWatchRaceResults = Child<RaceHudWatchResults>(root, "HudWatchRaceResults");
		display.hudWatchRaceResults.SkipButton = Child<BoundingBoxButton>(display.hudWatchRaceResults.gameObject, "SkipButton");
		display.hudWatchRaceResults.gameObject.SetActive(false);
		
		RaceRankings rankings = Child<RaceRankings>(root, "Rankings");
		display.rankings = rankings;
		rankings.raceResults = Child<RaceResults>(rankings.gameObject, "RaceResults");
		// Eight result rows, named Row0 to Row7.
		rankings.raceResults.rows = new BravoText[8];
		for(int i = 0; i < rankings.raceResults.rows.Length; i++)
		{
			rankings.raceResults.rows[i] = Text(rankings.raceResults.gameObject, "Row" + i);
		}
		rankings.rankingsMultiplayer = Child<RankingsMultiplayer>(rankings.gameObject, "RankingsMultiplayer");
		rankings.rankingsMultiplayer.scoreText = Text(rankings.rankingsMultiplayer.gameObject, "Score");
		rankings.rankingsMultiplayer.gameObject.SetActive(false);
		rankings.buttonMainMenu = Child<BoundingBoxButton>(rankings.gameObject, "ButtonMainMenu");
		rankings.buttonRetry = Child<BoundingBoxButton>(rankings.gameObject, "ButtonRetry");
		rankings.buttonNext = Child<BoundingBoxButton>(rankings.gameObject, "ButtonNext");
		rankings.messageText = Text(rankings.gameObject, "Message");
		rankings.moneyText = Text(rankings.gameObject, "Money");
		rankings.money2Text = Text(rankings.gameObject, "Money2");
		rankings.gameObject.SetActive(false);
		
		display.topBar = Child<RaceTopBar>(root, "TopBar");
		display.topBar.moneyText = Text(display.topBar.gameObject, "Money");
		display.topBar.money2Text = Text(display.topBar.gameObject, "Money2");
		display.topBar.gameObject.SetActive(false);
		
		display.countdown = Child<RaceCountdown>(root, "Countdown");
		display.countdown.countText = Text(display.countdown.gameObject, "Count");
		display.countdown.gameObject.SetActive(false);
		
		GameObject cameraGo = Child(root, "RaceCamera");
		// The MainCamera tag lets Camera.main return this camera.
		cameraGo.tag = "MainCamera";
		cameraGo.AddComponent<Camera>();
		cameraGo.AddComponent<AudioListener>();
		display.raceCamera = cameraGo.AddComponent<RaceCamera>();
		
		display.wheel = Child(root, "Wheel");
		display.wheel.AddComponent<BoxCollider>();
		display.wheel.AddComponent<WheelController.Touch>();
		display.wheel.SetActive(false);
		
		display.assynchMessage = Child(root, "AssynchMessage");
		display.assynchMessageText = Text(display.assynchMessage, "Text");
		display.assynchMessage.SetActive(false);
		return root;
	}
	
	public static GameObject BuildDebugMenu()
	{
		GameObject root = new GameObject("DebugMenu");
		root.SetActive(false);
		DebugMenu menu = root.AddComponent<DebugMenu>();
		menu.goButton = Child<BoundingBoxButton>(root, "GoButton");
		// names and values pair by index and must keep the same order. The loop runs to
		// names.Length, so a shorter values array would throw.
		string[] names = { "speed", "acceleration", "handling", "CPUspeed", "CPUacceleration", "CPUhandling", "offset", "hardPathOffset", "minHandicap", "maxHandicap" };
		DebugMenu.Value[] values = { menu.speed, menu.acceleration, menu.handling, menu.CPUspeed, menu.CPUacceleration, menu.CPUhandling, menu.offset, menu.hardPathOffset, menu.minHandicap, menu.maxHandicap };
		for(int i = 0; i < names.Length; i++)
		{
			GameObject row = Child(root, names[i]);
			values[i].plusButton = Child<BoundingBoxButton>(row, "Plus");
			values[i].minusButton = Child<BoundingBoxButton>(row, "Minus");
			values[i].text = Text(row, "Value");
		}
		return root;
	}
	
	public static GameObject BuildGoal()
	{
		GameObject root = new GameObject("Goal");
		root.SetActive(false);
		Child(root, "Banner");
		return root;
	}
	
	/// <summary>
	/// A SimpleCar: body with rigidbody and collider, centre of mass, front and rear axles with two
	/// wheel colliders and models each, and its raycast shadow.
	/// </summary>
	public static GameObject BuildCar()
	{
		GameObject root = new GameObject("Car");
		root.SetActive(false);
		Rigidbody body = root.AddComponent<Rigidbody>();
		body.mass = 100.0f;
		// The body holds the floor ray's origin, 0.6 up, so the ray passes out of it; the wheels are outside it.
		BoxCollider box = root.AddComponent<BoxCollider>();
		// The box spans y from -0.2 to 0.8 (0.3 ± 1.0/2) and x from -0.4 to 0.4.
		box.center = new Vector3(0, 0.3f, 0);
		box.size = new Vector3(0.8f, 1.0f, 2.0f);
		Child<MeshRenderer>(root, "Body");
		SimpleCar car = root.AddComponent<SimpleCar>();
		car.CM = Child(root, "CM").transform;
		// At y -0.2 the centre of mass sits on the bottom face of the box.
		car.CM.localPosition = new Vector3(0, -0.2f, 0);
		// SetupCar later replaces topSpeed with 15 plus the speed level, so 20 holds only for a
		// car that is never set up.
		car.topSpeed = 20.0f;
		// The torque factor falls linearly from 1 to 0.2 over the curve's 0..1 range.
		car.torqueCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.2f));
		// Each clip has 44100 samples on one channel at 44100 Hz, so it is one second long; no
		// sample data is written to it.
		car.engineSound = AudioClip.Create("engine", 44100, 1, 44100, true, false);
		car.squidSound = AudioClip.Create("squeal", 44100, 1, 44100, true, false);
		car.hitSounds = new AudioClip[] { AudioClip.Create("hit", 44100, 1, 44100, true, false) };
		
		string[] axles = { "Front", "Rear" };
		float[] z = { 0.8f, -0.8f };
		car.wheelAxis = new SimpleCar.WheelsAxis[2];
		// a picks the axle (0 front at z 0.8, 1 rear at z -0.8) and s the side (0 left at x -0.5).
		// For example, a=1, s=0 gives WheelRearL at (-0.5, 0, -0.8).
		for(int a = 0; a < 2; a++)
		{
			SimpleCar.WheelsAxis axis = new SimpleCar.WheelsAxis();
			axis.colliders = new WheelCollider[2];
			axis.models = new Transform[2];
			for(int s = 0; s < 2; s++)
			{
				Vector3 pos = new Vector3(s == 0 ? -0.5f : 0.5f, 0, z[a]);
				GameObject wheel = Child(root, "Wheel" + axles[a] + (s == 0 ? "L" : "R"));
				wheel.transform.localPosition = pos;
				// NameToLayer returns -1 when the project has no layer of that name, and assigning
				// -1 to a layer fails, so the project must define WheelColliders.
				wheel.layer = LayerMask.NameToLayer("WheelColliders");
				axis.colliders[s] = wheel.AddComponent<WheelCollider>();
				axis.colliders[s].radius = 0.3f;
				axis.colliders[s].suspensionDistance = 0.2f;
				// The model is a sibling of its collider, placed on the same point, not its child.
				Transform model = Child(root, "Model" + axles[a] + (s == 0 ? "L" : "R")).transform;
				model.localPosition = pos;
				axis.models[s] = model;
			}
			car.wheelAxis[a] = axis;
		}
		
		SimpleCarRaycastShadow shadow = Child<SimpleCarRaycastShadow>(root, "Shadow");
		// The shadow is a child of the car and is linked back to it through shadow.car.
		shadow.car = car;
		shadow.maxDist = 3.0f;
		shadow.offset = 0.05f;
		return root;
	}
}
