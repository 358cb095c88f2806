// The engine's part, on the engine stand-in: what the game's prefabs and two scenes hold, and what
// the host does each frame (the vehicle physics and the contacts). The example and the tests start
// the game through these.
using System.Collections.Generic;
using EVP;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gameplay scene's objects, for the host to deliver contacts and press buttons.
/// </summary>
public class GameplayScene
{
	public GameController controller;
	public GamePlayClickHandler clicks;
	public VehicleCameraController camera;
	/// <summary>
	/// Root objects with box colliders, tagged Ground, Water and BoundaryCollider by Surface, for
	/// Enter and Collide to pass as the other side of a contact.
	/// </summary>
	public Collider ground, water, boundary;
	public Loot loot;
	public Rocket rocket;
	/// <summary>
	/// One helicopter per environment; index i matches GameController.allEnvs and heliControllers.
	/// </summary>
	public Helicopter[] helis;
	public LampPost lamp;
	public KTTraffic traffic;
	public KTTrafficRenderer trafficRenderer;
	public Collideable prop;
	public KinematicTrigger kinematicTrigger;
	public EnvTrigger envTrigger;
	public EffectsHandler effects;
	public Rotate rotate;
	/// <summary>
	/// The same inactive object that BuildGameplay hands GameController as explosionEffect.
	/// </summary>
	public GameObject explosion;
}

/// <summary>
/// The car selection scene's objects.
/// </summary>
public class MenuScene
{
	public CarSelection carSelection;
	public TotalStats stats;
	public PurchasesPanel purchases;
	public Popup popup;
	public ShareController share;
}

/// <summary>
/// Register has to run before any scene loads, because Application.LoadLevel and Resources.Load
/// look up what it stores by name and path. Each scene builder then fills Game or Menu, which the
/// contact and frame helpers below read.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The gameplay scene's name; RestartGame reloads it by this name.
	/// </summary>
	public const string Gameplay = "GamePlay";
	public const string CarSelection = "CarSelectionScene";

	/// <summary>
	/// Each is replaced with a new object whenever its scene is built. Neither is cleared when the
	/// other scene loads, so it can still refer to objects that load destroyed.
	/// </summary>
	public static GameplayScene Game;
	public static MenuScene Menu;

	/// <summary>
	/// The labels of the scene built last, in the order they were made.
	/// </summary>
	public static readonly List<Text> Labels = new List<Text>();

	/// <summary>
	/// Registers the prefabs, materials and scenes that the scripts load.
	/// </summary>
	public static void Register()
	{
		for (int i = 1; i <= 23; i++)
		{
			// Declared inside the loop so each lambda captures its own name. Capturing i, which
			// the loop shares, would leave every prefab building Car_24 by the time any is
			// instantiated.
			string carName = "Car_" + i;
			Host.RegisterPrefab("Cars/" + carName, () => BuildCar(carName));
		}
		Host.RegisterPrefab("NotificationsController", () =>
		{
			GameObject obj = Make("NotificationsController", null, "NotController");
			obj.AddComponent<NotificationsController>();
			return obj;
		});
		// These are plain assets, so Resources.Load hands back this same Material on every call,
		// whereas prefabs are built afresh by each Instantiate.
		Host.RegisterAsset("Materials/roads", new Material { name = "roads" });
		Host.RegisterAsset("Materials/roadsK", new Material { name = "roadsK" });
		// LoadLevel looks these builders up by the scene's name and runs them inside Host.Build.
		Host.RegisterScene(Gameplay, BuildGameplay);
		Host.RegisterScene(CarSelection, BuildMenu);
	}

	/// <summary>
	/// Runs frames of the given step for the given time. Before each one the host does what the
	/// vehicle physics would: the pedals (GameController.ForwardValue and BackValue) change the
	/// car's speed within its top speed, and the car moves on by it.
	/// </summary>
	public static void Run(float seconds, float step = 0.02f)
	{
		// The small margin absorbs float drift in t. Run(1) with step 0.02 runs 50 frames even
		// when fifty additions of 0.02 land just under 1; a plain t < seconds would then allow a
		// 51st. Zero or negative seconds run no frame.
		for (float t = 0; t < seconds - 0.0001f; t += step)
		{
			// Looked up each frame because a frame can reload the scene. The bool test is false
			// for a missing or destroyed controller or player, and then the frame runs without
			// moving anything.
			GameController game = GameController.SharedController();
			if (game && game.Player)
			{
				VehicleController vehicle = game.Player.GetComponent<VehicleController>();
				// Scaled like Host.Frame's deltaTime, so at timeScale 0 the car neither gains
				// speed nor moves.
				float dt = step * Time.timeScale;
				// With BuildCar's numbers, full throttle (ForwardValue 1, BackValue 0) adds 1 × 20
				// × 0.02 = 0.4 per frame and reaches the cap of 70 after 175 frames, 3.5 seconds.
				// Reversing is capped at -70. With both pedals equal the speed stays as it was,
				// since nothing here slows the car.
				vehicle.speed = Mathf.Clamp(vehicle.speed + (game.ForwardValue - game.BackValue) * vehicle.maxDriveForce * dt, -vehicle.maxSpeedForward, vehicle.maxSpeedForward);
				// Moves along world z only, whichever way the car faces.
				game.Player.transform.position += new Vector3(0, 0, vehicle.speed * dt);
			}
			// Runs after the move, so this frame's scripts see the new speed and position.
			Host.Frame(step);
		}
	}

	/// <summary>
	/// The car's landing trigger, which meets the ground, water, pickups and helicopters.
	/// </summary>
	public static LandingTrigger Feet()
	{
		// BuildCar gives the car exactly one LandingTrigger, on its LandingTrigger child. This
		// throws when no player is set.
		return GameController.SharedController().Player.GetComponentsInChildren<LandingTrigger>()[0];
	}

	/// <summary>
	/// A trigger contact begins: OnTriggerEnter on the object with the other's collider.
	/// </summary>
	public static void Enter(Component target, Component other)
	{
		// SendMessage here requires a receiver, so a target with no OnTriggerEnter throws
		// MissingMethodException. An other without a Collider passes null.
		target.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
	}

	public static void Exit(Component target, Component other)
	{
		target.SendMessage("OnTriggerExit", other.GetComponent<Collider>());
	}

	/// <summary>
	/// A collision: OnCollisionEnter on the object, with the other side.
	/// </summary>
	public static void Collide(Component target, Component other)
	{
		// Same receiver rule as Enter, for OnCollisionEnter.
		target.SendMessage("OnCollisionEnter", new Collision(other.transform));
	}

	/// <summary>
	/// Every helicopter still moving on its path comes to its end.
	/// </summary>
	public static void EndPaths()
	{
		// activeSelf ignores the inactive HeliController parent, so the moving flag is what picks
		// out helicopters still on a path.
		foreach (Helicopter heli in Game.helis)
		{
			if (heli.gameObject.activeSelf && heli.GetComponent<SWS.splineMove>().moving)
			{
				heli.ReachedDestination();
			}
		}
	}

	static GameObject BuildCar(string carName)
	{
		GameObject car = Make(carName, null, "Player");
		VehicleController vehicle = car.AddComponent<VehicleController>();
		// Run reads these: top speed 70, and 20 speed gained per second of full throttle.
		vehicle.maxSpeedForward = 70;
		vehicle.maxDriveForce = 20;
		vehicle.forceCurveShape = 0.5f;
		// Added before the screech source, so GetComponent<AudioSource> on the car returns this
		// engine source.
		car.AddComponent<VehicleAudio>().engineAudio = car.AddComponent<AudioSource>();
		car.AddComponent<VehicleDamage>();
		car.AddComponent<VehicleStandardInput>();
		Player player = car.AddComponent<Player>();
		player.screechSource = car.AddComponent<AudioSource>();
		player.lights = Make("Lights", car.transform);
		Make("Headlight", player.lights.transform).AddComponent<Light>();
		player.tailLightsRenderer = Make("TailLights", car.transform).AddComponent<MeshRenderer>();
		player.normalTexture = new Texture { name = "tail" };
		player.brakeTexture = new Texture { name = "brake" };
		player.boostEffects = new[] { Make("BoostFlame", car.transform), Make("BoostSmoke", car.transform) };
		foreach (GameObject effect in player.boostEffects)
		{
			effect.SetActive(false);
		}
		for (int i = 1; i <= 4; i++)
		{
			Make("Wheel" + i, car.transform).AddComponent<WheelCollider>();
		}
		// The car's only LandingTrigger, the one Feet finds; it is linked to the car's Player
		// here.
		GameObject feet = Make("LandingTrigger", car.transform);
		feet.AddComponent<BoxCollider>();
		feet.AddComponent<LandingTrigger>().player = player;
		return car;
	}

	static void BuildGameplay()
	{
		// Labels afterwards holds only this scene's labels in the order made, from Message at 0 to
		// Heli at 7.
		Labels.Clear();
		GameplayScene scene = Game = new GameplayScene();
		// Fields are set right after each AddComponent. Because the scene is built inside
		// Host.Build, Awake and OnEnable run only once the whole builder returns, so the scripts
		// already see these values.
		GameController game = scene.controller = Make("GameController").AddComponent<GameController>();
		game.useButtons = true;
		game.firstHeliShowTimeInSeconds = 20;
		game.otherHeliShowTimeInSeconds = 60;

		game.playerCameraCombo = Make("PlayerCameraCombo").transform;
		// The camera is a child of PlayerCameraCombo, tagged MainCamera.
		GameObject camera = Make("Main Camera", game.playerCameraCombo, "MainCamera");
		camera.AddComponent<Camera>();
		scene.camera = camera.AddComponent<VehicleCameraController>();
		game.shadows = Make("Shadows").transform;

		GameObject hud = Make("HUD");
		game.msgLabel = Label(hud, "Message");
		game.achLabel = Label(hud, "Achievement");
		game.totalDistanceLabel = Label(hud, "Distance");
		game.speedLabel = Label(hud, "Speed");
		game.cashLabel = Label(hud, "Cash");
		game.bonusCashLabel = Label(hud, "Bonus");
		game.adShowLabel = Label(hud, "Ad");
		game.heliLabel = Label(hud, "Heli");
		game.pausePanel = Make("PausePanel", hud.transform);
		game.pausePanel.SetActive(false);
		scene.clicks = hud.AddComponent<GamePlayClickHandler>();

		scene.explosion = Make("Explosion");
		scene.explosion.AddComponent<ParticleSystem>().duration = 1;
		// The explosion begins inactive, so its scripts wake and its particle start time is taken
		// only when it is switched on.
		scene.explosion.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
		scene.explosion.SetActive(false);
		game.explosionEffect = scene.explosion;

		// Each clip is a half-second AudioClip named after its event.
		game.recordJumpClip = Clip("RecordJump");
		game.recordDriftClip = Clip("RecordDrift");
		game.speedBonusClip = Clip("SpeedBonus");
		game.doubleSpeedBonusClip = Clip("DoubleSpeedBonus");
		game.bigJumpClip = Clip("BigJump");
		game.helicopterHitClip = Clip("HelicopterHit");
		game.frontFlipClip = Clip("FrontFlip");
		game.backFlipClip = Clip("BackFlip");
		game.repairClips = new[] { Clip("Repair1"), Clip("Repair2") };

		scene.ground = Surface("Ground", "Ground");
		scene.water = Surface("Water", "Water");
		scene.boundary = Surface("Boundary", "BoundaryCollider");

		// Three environments; index i lines up allEnvs, startingPoints, heliControllers and helis.
		game.allEnvs = new GameObject[3];
		game.startingPoints = new Transform[3];
		game.heliControllers = new HeliController[3];
		scene.helis = new Helicopter[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject env = game.allEnvs[i] = Make("Env" + (i + 1));
			GameObject point = Make("StartingPoint", env.transform);
			// Starting points at x = 1000, 2000 and 3000, one per environment.
			point.transform.position = new Vector3(1000 * (i + 1), 0, 0);
			point.AddComponent<StartingPoint>().parentEnv = env;
			game.startingPoints[i] = point.transform;

			HeliController helis = game.heliControllers[i] = Make("HeliController", env.transform).AddComponent<HeliController>();
			GameObject heli = Make("Helicopter", helis.transform, "Heli");
			// Each helicopter sits 60 above, and 200 ahead in z of, its environment's starting
			// point.
			heli.transform.position = new Vector3(1000 * (i + 1), 60, 200);
			heli.AddComponent<BoxCollider>();
			heli.AddComponent<Rigidbody>();
			heli.AddComponent<SWS.splineMove>();
			heli.AddComponent<AudioSource>();
			Helicopter helicopter = scene.helis[i] = heli.AddComponent<Helicopter>();
			helicopter.topPropeller = Make("TopPropeller", heli.transform).transform;
			helicopter.sidePropeller = Make("SidePropeller", heli.transform).transform;
			helicopter.particleEffects = Make("HeliSmoke", heli.transform);
			helis.helis = new[] { helicopter };
			// The HeliController stays inactive, so its helicopter's scripts are not woken when
			// the scene finishes building.
			helis.gameObject.SetActive(false);
		}

		// All the remaining props go under Env1.
		Transform env1 = game.allEnvs[0].transform;
		GameObject loot = Make("Loot", env1, "Loot");
		loot.AddComponent<BoxCollider>();
		loot.AddComponent<MeshRenderer>();
		loot.AddComponent<AudioSource>().clip = Clip("Coins");
		scene.loot = loot.AddComponent<Loot>();

		GameObject rocket = Make("Rocket", env1, "Rocket");
		rocket.AddComponent<BoxCollider>();
		// Kinematic, so Host.Frame does not move the rocket by its velocity.
		rocket.AddComponent<Rigidbody>().isKinematic = true;
		rocket.AddComponent<AudioSource>();
		scene.rocket = rocket.AddComponent<Rocket>();
		scene.rocket.particleEffect = Make("RocketFlame", rocket.transform);
		scene.rocket.particleEffect.SetActive(false);

		GameObject lamp = Make("LampPost", env1);
		lamp.AddComponent<MeshRenderer>();
		lamp.AddComponent<BoxCollider>();
		Make("LampLight", lamp.transform).AddComponent<Light>();
		scene.lamp = lamp.AddComponent<LampPost>();

		GameObject traffic = Make("TrafficCar", env1);
		traffic.AddComponent<BoxCollider>();
		traffic.AddComponent<Rigidbody>();
		traffic.AddComponent<SWS.splineMove>();
		scene.traffic = traffic.AddComponent<KTTraffic>();
		scene.traffic.tires = new[] { Make("Tire", traffic.transform).transform };
		scene.trafficRenderer = Make("TrafficBody", traffic.transform).AddComponent<KTTrafficRenderer>();
		scene.trafficRenderer.parent = scene.traffic;

		GameObject prop = Make("Barrel", env1, "Collideable");
		prop.AddComponent<BoxCollider>();
		// Kinematic until Collideable.Hit clears the flag; from then on Host.Frame moves the
		// barrel by its velocity.
		prop.AddComponent<Rigidbody>().isKinematic = true;
		scene.prop = prop.AddComponent<Collideable>();

		GameObject kinematic = Make("KinematicTrigger", env1);
		kinematic.AddComponent<BoxCollider>();
		scene.kinematicTrigger = kinematic.AddComponent<KinematicTrigger>();

		GameObject envTrigger = Make("EnvTrigger", env1, "EnvTrigger");
		envTrigger.AddComponent<BoxCollider>();
		scene.envTrigger = envTrigger.AddComponent<EnvTrigger>();
		// The trigger controls Env2 and a separate root object, TrafficEnv2, which starts hidden.
		scene.envTrigger.envToControl = game.allEnvs[1];
		scene.envTrigger.traffic = Make("TrafficEnv2");
		scene.envTrigger.traffic.SetActive(false);
		scene.envTrigger.enablesEnv = true;

		scene.rotate = Make("Windmill", env1).AddComponent<Rotate>();

		scene.effects = Make("Weather").AddComponent<EffectsHandler>();
		scene.effects.lightRain = Make("LightRain", scene.effects.transform);
		scene.effects.heavyRain = Make("HeavyRain", scene.effects.transform);
		scene.effects.heavySnow = Make("HeavySnow", scene.effects.transform);
		// All three weather effects start inactive.
		foreach (GameObject weather in new[] { scene.effects.lightRain, scene.effects.heavyRain, scene.effects.heavySnow })
		{
			weather.SetActive(false);
		}
		scene.effects.thunderAndLightening = Make("Lightning", scene.effects.transform).AddComponent<DigitalRuby.ThunderAndLightning.ThunderAndLightningScript>();
	}

	static void BuildMenu()
	{
		// Menu labels in order: Cash, the seven stats from TotalDistance to CashAvailable, then
		// PopupTitle, PopupMessage and PopupButton, eleven in all.
		Labels.Clear();
		MenuScene scene = Menu = new MenuScene();
		GameObject selection = Make("CarSelection", null, "CarSelectionObj");
		scene.carSelection = selection.AddComponent<CarSelection>();
		scene.carSelection.cashLabel = Label(selection, "Cash");

		GameObject stats = Make("TotalStats");
		scene.stats = stats.AddComponent<TotalStats>();
		scene.stats.totalDistanceText = Label(stats, "TotalDistance");
		scene.stats.bestJumpText = Label(stats, "BestJump");
		scene.stats.totalJumpText = Label(stats, "TotalJump");
		scene.stats.bestDriftText = Label(stats, "BestDrift");
		scene.stats.totalDriftText = Label(stats, "TotalDrift");
		scene.stats.cashEarnedText = Label(stats, "CashEarned");
		scene.stats.cashAvailableText = Label(stats, "CashAvailable");
		stats.SetActive(false);

		GameObject panel = Make("PurchasesPanel");
		scene.purchases = panel.AddComponent<PurchasesPanel>();
		scene.purchases.watchVideoButton = Make("WatchVideoButton", panel.transform);
		scene.purchases.carSelection = scene.carSelection;
		GameObject popup = Make("Popup", panel.transform);
		// One Popup serves as both the scene's popup and the purchases panel's.
		scene.popup = scene.purchases.popup = popup.AddComponent<Popup>();
		scene.popup.titleText = Label(popup, "PopupTitle");
		scene.popup.msgText = Label(popup, "PopupMessage");
		scene.popup.buttonText = Label(popup, "PopupButton");
		popup.SetActive(false);

		scene.share = Make("ShareController").AddComponent<ShareController>();
	}

	/// <summary>
	/// Every object the builders make goes through here. An object with no parent is a scene root,
	/// which the next LoadLevel destroys unless it is kept.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
	{
		GameObject obj = new GameObject(name);
		obj.tag = tag;
		// Set after the tag. During a build the parent setter's Sync returns at once, so this
		// wakes no scripts.
		obj.transform.parent = parent;
		return obj;
	}

	static Text Label(GameObject parent, string name)
	{
		// Each label gets its own child object named after it and is recorded in Labels.
		Text label = Make(name, parent.transform).AddComponent<Text>();
		Labels.Add(label);
		return label;
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name, length = 0.5f };
	}

	static Collider Surface(string name, string tag)
	{
		// A root object carrying the surface's tag, with a BoxCollider that Enter and Collide can
		// hand over as the other side.
		return Make(name, null, tag).AddComponent<BoxCollider>();
	}
}
