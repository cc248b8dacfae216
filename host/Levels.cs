/*
 * Builds the game's scenes in code. Register first builds the prefabs, then gives Engine the two
 * level builders: level 0 is a preloader and level 1 is the whole game. Level 1 reads its NGUI
 * tree from the embedded ui.txt, then adds the camera, HUD, maps, garage, Photon object and
 * ControlScript, and wires each script's fields to the objects just made. The vehicle arrays run
 * in parallel with Ids, so the prefabs registered under Names and Twins are the ones Level1 loads
 * by those same names into ControlScript's tables. Objects the game switches on later, such as the
 * Photon object, the block map and the HUD, start inactive.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The levels and prefabs, as the Unity scenes and prefabs would hold them: blank placeholders that carry the
// project's scripts with their Inspector references. The interface comes from ui.txt.
public static class Levels
{
	// Vehicle ids (ControlScript.vehicles), their prefab names, network twins and garage platform names.
	public static readonly int[] Ids = { 0, 2, 3, 5, 6, 7, 11, 13, 14, 16, 17 };
	/// <summary>
	/// Names, Twins and Platforms must match Ids in length and order, because Prefabs and Level1
	/// index all four arrays with one loop counter: index 7 pairs id 13 with prefab "3Wheeler",
	/// twin "Photon3Wheeler" and platform "Endear".
	/// </summary>
	static readonly string[] Names = { "RWDCar", "Bike", "MonoBike", "Limo", "Mini", "MonsterTruck", "Tank", "3Wheeler", "Racer", "MuscleCar", "SportsCar" };
	static readonly string[] Twins = { "playerCar", "PhotonBike", "PhotonMonoBike", "PhotonLimo", "PhotonMini", "PhotonMonsterTruck", "PhotonTank", "Photon3Wheeler", "PhotonRacer", "PhotonMuscleCar", "PhotonSportsCar" };
	static readonly string[] Platforms = { "RWDCar", "Bike", "Monowheel", "Limo", "Mini", "Monster Truck", "Tank", "Endear", "Racer", "MuscleCar", "Lotus" };
	/// <summary>
	/// Paint uses these child names: the 3Wheeler's parts go under a Model child, and the Racer's
	/// parts sit directly on the root.
	/// </summary>
	static readonly string[] Model3Wheeler = { "black", "blinkerleft", "blinkerright", "body", "doorleft", "doorright", "exhaust", "front", "front2", "frontbumper", "gray", "handles", "hatch", "headlights", "hood", "licenseplate", "mirrors", "rearbumper", "reverselights", "trim", "windows" };
	static readonly string[] PartsRacer = { "frontwingdetail", "body", "mirrors", "rearwingsupport", "grille", "steeringwheel", "detail" };

	/// <summary>
	/// Level1 passes this to RandomMatchmaker.versionNumber.
	/// </summary>
	public const string Version = "1.2";

	public static void Register()
	{
		// Prefabs runs before the levels are registered, so every prefab a level loads by name
		// already exists when Engine builds that level.
		Engine.Build(Prefabs);
		Engine.RegisterLevel(0, Level0);
		Engine.RegisterLevel(1, Level1);
	}

	/// <summary>
	/// The position is set as local, so for a root object (parent null) it is the world position,
	/// and for a child it is an offset from the parent.
	/// </summary>
	static GameObject Obj(string name, Transform parent, Vector3 position = default(Vector3))
	{
		GameObject go = new GameObject(name);
		if (parent)
		{
			go.transform.parent = parent;
		}
		go.transform.localPosition = position;
		return go;
	}

	static T Add<T>(GameObject go) where T : Component
	{
		// Reuses a component already on the object, so calling Box twice on one object resizes its
		// single BoxCollider instead of adding a second one.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
	{
		BoxCollider box = Add<BoxCollider>(go);
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static GameObject Painted(string name, Transform parent, int materials = 1)
	{
		// Every material slot gets its own new Diffuse material, so recolouring one painted part
		// never changes another; CorvetteCR7 asks for two slots.
		GameObject go = Obj(name, parent);
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		Material[] m = new Material[materials];
		for (int i = 0; i < materials; i++)
		{
			m[i] = new Material(Shader.Find("Diffuse"));
		}
		r.materials = m;
		return go;
	}

	// The children that ControlScript.ApplyColour and RandomMatchmaker.ApplyColour paint, by vehicle id.
	static void Paint(GameObject vehicle, int id)
	{
		// Ids below 12 get a single Renderer child. The tank (11) also gets a Cube under its
		// Turret; Vehicle has already made that Turret for a drivable tank, but a garage platform
		// has none, so one is made 1.5 above the platform. Ids 13, 14, 16 and 17 get their own
		// parts, and any other id of 12 or more gets nothing.
		Transform t = vehicle.transform;
		if (id < 12)
		{
			Painted("Renderer", t);
			if (id == 11)
			{
				Painted("Cube", t.Find("Turret") ?? Obj("Turret", t, new Vector3(0, 1.5f, 0)).transform);
			}
		}
		else if (id == 13)
		{
			Painted("brakelights", t);
			Transform model = Obj("Model", t).transform;
			foreach (string part in Model3Wheeler)
			{
				Painted(part, model);
			}
		}
		else if (id == 14)
		{
			foreach (string part in PartsRacer)
			{
				Painted(part, t);
			}
		}
		else if (id == 16)
		{
			Painted("CorvetteCR7", t, 2);
		}
		else if (id == 17)
		{
			Painted("CarBody", t);
		}
	}

	// A drivable vehicle: rigidbody and body collider on the root, frontcol two levels down, four wheels.
	static GameObject Vehicle(string name, int id, bool network)
	{
		GameObject car = Obj(name, null);
		// Network twins are tagged EnemyCar, which makes VehicleParent skip its input, driving and
		// collision handling for them; the drivable tank alone is tagged Tank.
		car.tag = network ? "EnemyCar" : (id == 11 ? "Tank" : "Untagged");
		Rigidbody body = car.AddComponent<Rigidbody>();
		body.mass = 1000f;
		Box(car, new Vector3(2f, 1f, 4f));
		GameObject colliders = Obj("Colliders", car.transform);
		// frontcol sits at the nose (z 2) under Colliders. GameHost.CarFront finds it by name
		// among all of the car's child colliders, so the name must stay.
		Box(Obj("frontcol", colliders.transform, new Vector3(0, 0, 2f)), new Vector3(2f, 1f, 0.5f));
		if (id == 11)
		{
			GameObject turret = Obj("Turret", car.transform, new Vector3(0, 1.5f, 0));
			turret.AddComponent<EvtenoTurret>().bullet = (GameObject)Resources.Load("Bullet");
		}
		Paint(car, id);
		// A network twin's Shadow goes under a PhotonToggle child; a drivable car's Shadow hangs
		// straight off the root.
		GameObject shadow = Obj("Shadow", network ? Obj("PhotonToggle", car.transform).transform : car.transform);
		if (network)
		{
			car.AddComponent<PhotonView>();
			GameObject info = Obj("Info", car.transform, new Vector3(0, 3f, 0));
			info.AddComponent<EnemyInfo>();
			Obj("Text", info.transform).AddComponent<TextMesh>();
			Obj("ZombieEffect", car.transform).SetActive(false);
		}
		VehicleParent vehicle = car.AddComponent<VehicleParent>();
		vehicle.norm = Obj("Norm", car.transform).transform;
		vehicle.hasEngine = true;
		vehicle.engine = Obj("Engine", car.transform).AddComponent<AudioSource>();
		vehicle.hitSource = Obj("Hit", car.transform).AddComponent<AudioSource>();
		GameObject wheels = Obj("Wheels", car.transform);
		vehicle.wheels = new CarWheelScript[4];
		for (int i = 0; i < 4; i++)
		{
			// Even indices are on the left (x -1) and indices 0 and 1 are at the front (z 1.4), so
			// Wheel0 is front-left at (-1, -0.1, 1.4) and Wheel3 is rear-right at (1, -0.1, -1.4).
			CarWheelScript wheel = Obj("Wheel" + i, wheels.transform, new Vector3(i % 2 == 0 ? -1f : 1f, -0.1f, i < 2 ? 1.4f : -1.4f)).AddComponent<CarWheelScript>();
			// Each wheel points back to its VehicleParent, which calls the wheel's Cast on every
			// physics step and reads the result.
			wheel.vp = vehicle;
			wheel.sparkPrefab = ((GameObject)Resources.Load("Spark")).transform;
			vehicle.wheels[i] = wheel;
		}
		return car;
	}

	static void Prefabs()
	{
		// Explosion is built before Bullet, and Bullet and Spark before the vehicles, because the
		// bullet holds the explosion object and each tank turret and wheel loads Bullet or Spark
		// by name.
		GameObject explosion = Obj("Explosion", null);
		explosion.AddComponent<ParticleSystem>();
		explosion.AddComponent<EvtenoExplosion>();
		Engine.RegisterPrefab("Explosion", explosion);

		GameObject bullet = Obj("Bullet", null);
		Box(bullet, new Vector3(0.3f, 0.3f, 0.6f), true).enabled = false;
		bullet.AddComponent<EvtenoBullet>().explosion = explosion;
		Engine.RegisterPrefab("Bullet", bullet);

		GameObject tireMark = Obj("TireMark", null);
		tireMark.AddComponent<MeshFilter>();
		tireMark.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		tireMark.AddComponent<TireMarkScript>();
		Engine.RegisterPrefab("TireMark", tireMark);

		GameObject spark = Obj("Spark", null);
		spark.AddComponent<ParticleSystem>();
		spark.AddComponent<SparkScript>();
		Engine.RegisterPrefab("Spark", spark);

		// Every vehicle id gets two prefabs: a drivable one under its Names entry and an EnemyCar
		// twin under its Twins entry.
		for (int i = 0; i < Ids.Length; i++)
		{
			Engine.RegisterPrefab(Names[i], Vehicle(Names[i], Ids[i], false));
			Engine.RegisterPrefab(Twins[i], Vehicle(Twins[i], Ids[i], true));
		}

		string[] coins = { "GoldCoin", "SilverCoin", "BronzeCoin" };
		for (int i = 0; i < coins.Length; i++)
		{
			GameObject coin = Obj(coins[i], null);
			coin.tag = "Coin";
			Box(coin, new Vector3(2f, 2f, 0.5f), true);
			coin.AddComponent<MeshRenderer>();
			coin.AddComponent<Rigidbody>();
			coin.AddComponent<PhotonView>();
			// The cast takes the loop index, so GoldCoin gets CoinType 0, SilverCoin 1 and
			// BronzeCoin 2; reordering the array changes each coin's type.
			coin.AddComponent<CoinPickup>().coinType = (CoinPickup.CoinType)i;
			Engine.RegisterPrefab(coins[i], coin);
		}

		GameObject crate = Obj("Crate", null);
		crate.tag = "BonusCrate";
		Box(crate, new Vector3(3f, 3f, 3f), true);
		crate.AddComponent<Rigidbody>();
		crate.AddComponent<PhotonView>();
		crate.AddComponent<BonusCrate>();
		Obj("ParticleThing", crate.transform).AddComponent<CrateParticle>();
		Engine.RegisterPrefab("Crate", crate);

		GameObject plane = Obj("CargoPlane", null);
		plane.tag = "CargoPlane";
		plane.AddComponent<PhotonView>();
		// The plane keeps a reference to the Crate object built just above, so the crate must be
		// made first.
		plane.AddComponent<CargoPlane>().Crate = crate;
		Engine.RegisterPrefab("CargoPlane", plane);

		// A clickable entry with a 300 by 40 collider, a GameName label and a PlayerCount label
		// set 20 below it, registered for the game to instantiate by tag and name.
		GameObject join = Obj("JoinGameButton", null);
		join.tag = "JoinGameButton";
		Box(join, new Vector3(300f, 40f, 1f));
		join.AddComponent<UIButton>();
		Obj("GameName", join.transform).AddComponent<UILabel>();
		Obj("PlayerCount", join.transform, new Vector3(0, -20f, 0)).AddComponent<UILabel>();
		Engine.RegisterPrefab("JoinGameButton", join);
	}

	// Level 0: the preloader.
	static void Level0()
	{
		// Holds only a tagged NGUI root with a Loading label, plus the preloader script.
		// GameHost.Show finds this root by its NGUI tag.
		GameObject ngui = Obj("NGUI", null);
		ngui.tag = "NGUI";
		GameObject loading = Obj("Loading", ngui.transform);
		UILabel text = Obj("LoadingText", loading.transform).AddComponent<UILabel>();
		text.text = "Loading";
		Obj("Preloader", null).AddComponent<EvtenoPreloading>();
	}

	// The interface of level 1, from ui.txt: "path | components | - (starts hidden) | starting text".
	static GameObject Interface()
	{
		// The interface lives far above the world, as in its own layer, so the cars' rays never meet its buttons.
		GameObject ngui = Obj("NGUI", null, new Vector3(0, 10000f, 0));
		ngui.tag = "NGUI";
		// ui.txt must be embedded in the assembly under exactly that resource name; otherwise
		// there is no stream to read.
		using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("ui.txt"))
		using (StreamReader reader = new StreamReader(s))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.Trim().Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				string[] cols = line.Split('|').Select(c => c.Trim()).ToArray();
				// Splits the path at its last slash. For example, "OnlineLobby/GameList" gives cut
				// 11, so the parent is "OnlineLobby" and the new object is named "GameList"; a
				// path with no slash hangs straight off the NGUI root.
				int cut = cols[0].LastIndexOf('/');
				// The parent is looked up among objects already made, so each line must come after
				// its parent's line. If the parent is missing, Find returns null and Obj leaves
				// the new object at the scene root.
				Transform parent = cut < 0 ? ngui.transform : ngui.transform.Find(cols[0].Substring(0, cut));
				GameObject go = Obj(cols[0].Substring(cut + 1), parent);
				foreach (string component in (cols.Length > 1 ? cols[1] : string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					// Component names are resolved only in the assembly that holds ControlScript,
					// so every listed type must live there.
					Type type = typeof(ControlScript).Assembly.GetType(component.Trim());
					if (type == typeof(UIButton))
					{
						// A button gets a 200 by 60 BoxCollider before its UIButton is added,
						// which gives it something to be pressed on.
						Box(go, new Vector3(200f, 60f, 1f));
					}
					go.AddComponent(type);
				}
				if (cols.Length > 3 && cols[3].Length > 0)
				{
					// Starting text requires a UILabel in the components column; the two
					// characters \n in the file become a real line break.
					go.GetComponent<UILabel>().text = cols[3].Replace("\\n", "\n");
				}
				if (cols.Length > 2 && cols[2] == "-")
				{
					// The object is hidden only after its components and text are set.
					go.SetActive(false);
				}
			}
		}
		return ngui;
	}

	static Transform UI(GameObject ngui, string path)
	{
		// Paths are relative to the NGUI root. Transform.Find returns null for a wrong path, and
		// Level1's callers then throw when they use the result.
		return ngui.transform.Find(path);
	}

	// Level 1: the game.
	static void Level1()
	{
		GameObject ngui = Interface();
		UI(ngui, "OnlineLobby/GameList").gameObject.tag = "UIGrid";
		// DropLabel and faderLabel each get the UILabel on their own object, so ui.txt must give
		// each of them both its script and a UILabel.
		UI(ngui, "BonusDrop/DropLabel").GetComponent<BonusDropLabel>().textLabel = UI(ngui, "BonusDrop/DropLabel").GetComponent<UILabel>();
		UI(ngui, "BonusDrop/faderLabel").GetComponent<FaderLabel>().faderText = UI(ngui, "BonusDrop/faderLabel").GetComponent<UILabel>();
		Transform platforms = UI(ngui, "OnlineLobby/GarageButton/Vehicles");
		// Adds one hidden platform per vehicle under the garage button, named from Platforms and
		// painted like the vehicle at the same index.
		for (int i = 0; i < Ids.Length; i++)
		{
			GameObject platform = Obj(Platforms[i], platforms);
			Paint(platform, Ids[i]);
			platform.SetActive(false);
		}

		// Camera, HUD, arrow
		GameObject camera = Obj("Main Camera", null, new Vector3(30f, 10f, -20f));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		CameraScript cameraScript = camera.AddComponent<CameraScript>();
		GameObject hud = HUD(camera.GetComponent<Camera>());
		// One HUD object is shared: PhotonController, RandomMatchmaker and ControlScript all
		// receive its transform.
		UI(ngui, "PhotonController").GetComponent<PhotonController>().hud = hud.transform;
		GameObject arrow = Obj("TargetArrow", null);
		arrow.AddComponent<TargetArrow>();
		arrow.SetActive(false);

		// Maps
		GameObject classic = Map("ClassicMap", Vector3.zero, camera.transform);
		// The block map sits 130 along x and 700 along z from the classic map and starts hidden;
		// it gets only ground.
		GameObject block = Map("BlockMap", new Vector3(130f, 0f, 700f), camera.transform);
		block.SetActive(false);

		GameObject garage = Obj("Garage", null, new Vector3(256f, 0f, -48f));
		Box(Obj("Floor", garage.transform, new Vector3(0, -1f, 0)), new Vector3(40f, 2f, 40f));
		GameObject realSky = Obj("RealSky", null);
		realSky.SetActive(false);

		// Photon
		GameObject photon = Obj("Photon", null);
		photon.tag = "Photon";
		photon.AddComponent<PhotonView>();
		RandomMatchmaker matchmaker = photon.AddComponent<RandomMatchmaker>();
		matchmaker.versionNumber = Version;
		matchmaker.hud = hud.transform;
		matchmaker.targetArrowObject = arrow;
		matchmaker.LeftArrow = UI(ngui, "InGame/LeftArrow").GetComponent<UIButton>();
		matchmaker.RightArrow = UI(ngui, "InGame/RightArrow").GetComponent<UIButton>();
		matchmaker.BoostButton = UI(ngui, "InGame/BoostButton").GetComponent<UIButton>();
		matchmaker.BrakePedal = UI(ngui, "InGame/BrakePedal").GetComponent<UIButton>();
		matchmaker.GasPedal = UI(ngui, "InGame/GasPedal").GetComponent<UIButton>();
		// The Photon object is built complete and then switched off; ControlScript receives it as
		// PhotonObject.
		photon.SetActive(false);

		// Controller
		GameObject controller = Obj("Controller", null);
		ControlScript control = controller.AddComponent<ControlScript>();
		control.premiumVersionToggle = false;
		control.amazonVersion = false;
		// Both tables have 18 slots and are indexed by vehicle id (the highest is 17), so ids
		// missing from Ids stay null. For example, vehicles[13] is "3Wheeler" while slots 1, 4, 8
		// and 12 stay empty.
		control.vehicles = new GameObject[18];
		control.multiPlayerVehicles = new GameObject[18];
		for (int i = 0; i < Ids.Length; i++)
		{
			control.vehicles[Ids[i]] = (GameObject)Resources.Load(Names[i]);
			control.multiPlayerVehicles[Ids[i]] = (GameObject)Resources.Load(Twins[i]);
		}
		control.mainCam = camera.transform;
		// RocketJump exists only in the classic map, because Map returns early for any other name;
		// its script gets this controller back at the end of Level1.
		control.rocketJump = classic.transform.Find("RocketJump");
		control.title = Obj("Title", null);
		control.hud = hud.transform;
		control.hudBoostMaterials = new Material[] { new Material(Shader.Find("Diffuse")) };
		control.tireMarkObject = ((GameObject)Resources.Load("TireMark")).transform;
		control.skyboxMaterial = new Material(Shader.Find("Diffuse"));
		control.realSky = realSky;
		control.tankFireButton = UI(ngui, "InGame/FireButton").gameObject;
		control.tankTutorial = UI(ngui, "InGame/TankTutorial").gameObject;
		control.camTargetVS = Obj("CamTargetVS", null, new Vector3(-60f, 31f, -236f)).transform;
		// The look-at point is half a unit above the Stage box that Map places at (-65, 27, -228):
		// centre y 27 plus half of height 1 puts its top at 27.5.
		control.camLookAtVS = Obj("CamLookAtVS", null, new Vector3(-65f, 28f, -228f)).transform;
		control.PhotonObject = photon;
		control.GarageObjects = garage;
		control.ClassicMap = classic;
		control.BlockMap = block;
		controller.AddComponent<BannedWords>();
		Obj("CurrencyManager", null).AddComponent<CurrencyManager>();
		Obj("OnlineVehicleManager", null).AddComponent<OnlineVehicleManager>();
		classic.transform.Find("RocketJump").GetComponent<RocketJump>().controlScript = control;
	}

	static GameObject HUD(Camera camera)
	{
		// Every field HUDScript reads is a child of HUD. The two meters that need geometry get
		// MeshFilters, the comboost meters are bare meshes, and the whole HUD starts inactive.
		GameObject hud = Obj("HUD", null);
		HUDScript script = hud.AddComponent<HUDScript>();
		script.cam = camera;
		Transform t = hud.transform;
		script.meters = Painted("Meters", t).transform;
		script.meters.gameObject.AddComponent<MeshFilter>();
		script.boostMeter = Painted("BoostMeter", t).transform;
		script.tempBoostMeter = Painted("TempBoostMeter", t).transform;
		script.rpmMeter = Painted("RpmMeter", t).transform;
		script.meterShade = Painted("MeterShade", t).transform;
		script.meterBack = Painted("MeterBack", t).transform;
		script.meterBack.gameObject.AddComponent<MeshFilter>();
		script.comboostMeter = new Mesh();
		script.comboostMeterBack = new Mesh();
		script.comboostMeterShade = Obj("ComboostMeterShade", t);
		script.comboostMeterShade.SetActive(false);
		script.comboostText = Obj("ComboostText", t);
		script.comboostText.SetActive(false);
		script.guiLight = Obj("GuiLight", t).AddComponent<Light>();
		script.boostColors = new Color[] { Color.cyan, Color.yellow, Color.green, Color.magenta, Color.red };
		script.speedometer = Text("Speed", t);
		script.gear = Text("Gear", t);
		script.chainNumber = Text("Chain", t);
		script.stuntScore = Text("Stunt", t);
		script.stuntScoreSmall = Text("StuntSmall", t);
		script.totalScore = Text("Score", t);
		script.tempScore = Text("TempScore", t);
		script.fuel = Text("Fuel", t);
		script.health = Text("Health", t);
		script.timer = Text("Timer", t);
		hud.SetActive(false);
		return hud;
	}

	static Transform Text(string name, Transform parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<TextMesh>();
		return go.transform;
	}

	// A map: ground, the pickups, ball pit, cones and one of each course object.
	static GameObject Map(string name, Vector3 at, Transform camera)
	{
		// The ground is 4000 wide, centred at y -1 and 2 high, so its top is at y 0. Every map
		// gets it, but only ClassicMap gets the course objects after it.
		GameObject map = Obj(name, null, at);
		Transform t = map.transform;
		Box(Obj("Ground", t, new Vector3(0, -1f, 0)), new Vector3(4000f, 2f, 4000f));
		if (name != "ClassicMap")
		{
			return map;
		}
		GameObject pickups = Obj("StandardPickups", t);
		Obj("Capsule", pickups.transform, new Vector3(20f, 1f, 20f)).AddComponent<EvtenoPickup>().capsule = true;
		GameObject ballpit = Obj("Ballpit", t, new Vector3(-40f, 0, 40f));
		GameObject ball = Obj("Ball", Obj("Balls", ballpit.transform).transform);
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<EvtenoBall>();
		// The Goal trigger sits at z -240, with the GoalReward object 10 units nearer the spawn.
		Box(Obj("Goal", t, new Vector3(-40f, 1f, -240f)), new Vector3(10f, 4f, 2f), true);
		GameObject reward = Obj("GoalReward", t, new Vector3(-40f, 0, -230f));
		reward.tag = "GoalReward";
		reward.AddComponent<EvtenoGoal>();
		GameObject cones = Obj("Cones", t);
		Box(Obj("Cone", cones.transform, new Vector3(10f, 0.5f, 30f)), new Vector3(0.5f, 1f, 0.5f));
		GameObject jump = Obj("RocketJump", t, new Vector3(0, 0.5f, 60f));
		Box(jump, new Vector3(8f, 1f, 4f), true);
		jump.AddComponent<RocketJump>();
		GameObject coinDrop = Obj("CoinDrop", t, new Vector3(100f, 2f, 0));
		Box(coinDrop, new Vector3(20f, 4f, 20f), true);
		CoinDropCamera coinDropCamera = coinDrop.AddComponent<CoinDropCamera>();
		coinDropCamera.mainCam = camera;
		coinDropCamera.camTarget = Obj("CamView", coinDrop.transform, new Vector3(0, 30f, -30f)).transform;
		Obj("Fan", t, new Vector3(50f, 3f, -50f)).AddComponent<EvtenoFan>();
		Obj("SpinningObstacle", t, new Vector3(-50f, 1f, -50f)).AddComponent<EvtenoSpinningObstacle>();
		Obj("Pendulum", t, new Vector3(0, 10f, -80f)).AddComponent<EvtenoPendulum>().left = true;
		Obj("CrateParticle", t, new Vector3(5f, 1f, 5f)).AddComponent<CrateParticle>();
		Obj("Sign", t, new Vector3(0, 5f, 10f)).AddComponent<EnemyInfo>();
		GameObject combined = Obj("Walls", t, new Vector3(0, 0, 150f));
		combined.AddComponent<CombineMeshScript>();
		// Builds two single-triangle meshes, 10 apart, under the object carrying
		// CombineMeshScript.
		for (int i = 0; i < 2; i++)
		{
			Mesh wall = new Mesh();
			wall.vertices = new Vector3[] { Vector3.zero, Vector3.up, Vector3.right };
			wall.triangles = new int[] { 0, 1, 2 };
			Obj("Wall" + i, combined.transform, new Vector3(i * 10f, 0, 0)).AddComponent<MeshFilter>().sharedMesh = wall;
		}
		GameObject spikes = Obj("Spikes", t, new Vector3(-20f, 0.2f, 100f));
		// The Spikes tag is checked in two places: CarWheelScript checks what its ground ray hits,
		// and VehicleParent checks triggers its body enters.
		spikes.tag = "Spikes";
		Box(spikes, new Vector3(6f, 0.4f, 2f), true);
		// The vehicle select stage under ControlScript.spawnPointVS.
		Box(Obj("Stage", t, new Vector3(-65f, 27f, -228f)), new Vector3(8f, 1f, 8f));
		// A jump ahead of the spawn: two steps up (the cars' rays meet boxes, not slopes) and a drop.
		Box(Obj("Ramp", t, new Vector3(0, 0.6f, 100f)), new Vector3(8f, 1.2f, 10f));
		// Ramp spans y 0 to 1.2 over z 95 to 105, and RampTop spans y 0 to 2.4 over z 105 to 110;
		// past that the ground is back at 0, which gives a drop.
		Box(Obj("RampTop", t, new Vector3(0, 1.2f, 107.5f)), new Vector3(8f, 2.4f, 5f));
		return map;
	}
}
