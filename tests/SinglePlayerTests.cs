/*
 * Checks the single-player game by sending menu messages, axis and key inputs, and time steps to
 * the scripted host, then reading menu labels, HUD TextMesh texts, VehicleParent fields and
 * PlayerPrefs. Play walks the menus from mode select to StartGame, and Jump, Crash and Frames
 * drive a started car frame by frame. Car and Vehicles look the scene up on every read, so after a
 * respawn or reload the tests fetch the car again instead of keeping an old reference. The
 * highscore test saves PlayerPrefs to a temporary file and starts a fresh GameHost from it to act
 * as a second launch.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Map and vehicle select, play, drive, game over, retry, tank fire and course objects, with their rules.
public class SinglePlayerTests : GameTest
{
	/// <summary>
	/// Labels in vehicle-select order. Index k pairs with
	/// ControlScript.Instance.vehicles[Levels.Ids[k]], so Play(6) picks the Tank and Play(1) the
	/// Bike.
	/// </summary>
	static readonly string[] Names = { "RWD Car", "Bike", "MonoBike", "Limo", "Mini", "Monster Truck", "Tank", "3 Wheeler", "Racer", "Muscle Car", "Sports Car" };

	static VehicleParent Car { get { return GameHost.Car().GetComponent<VehicleParent>(); } }

	/// <summary>
	/// Every VehicleParent in the scene, used to assert that exactly one vehicle, or none, exists.
	/// </summary>
	static VehicleParent[] Vehicles { get { return UnityEngine.Object.FindObjectsOfType(typeof(VehicleParent)).Cast<VehicleParent>().ToArray(); } }

	static string Hud(string name)
	{
		// Throws if the HUD object is missing.
		return GameObject.Find("HUD").transform.Find(name).GetComponent<TextMesh>().text;
	}

	static Transform Map(string path)
	{
		return GameHost.Find("ClassicMap/" + path).transform;
	}

	// The paint ControlScript.ApplyColour gives each vehicle.
	static Color Paint(GameObject v)
	{
		Transform t = v.transform;
		// Tries the known body paths in order and falls back to the second material of the
		// CorvetteCR7 model.
		Transform part = t.Find("Renderer") ?? t.Find("Model/body") ?? t.Find("body") ?? t.Find("CarBody");
		return part ? part.renderer.material.color : t.Find("CorvetteCR7").renderer.materials[1].color;
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// Tolerance of 0.01 units, with both vectors printed in the failure message.
		Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
	}

	void Frames(int n)
	{
		// Waits n frames of the host's fixed frame time.
		host.Wait(n * GameHost.FrameTime);
	}

	// Mode select, the classic map (or Block Arena, free roam only), vehicle select, `right` steps, StartGame.
	void Play(int right = 0, bool blockArena = false)
	{
		Run("send Controller ModeSelect", "send Controller MapSelect");
		if (blockArena)
		{
			Run("send Controller MapSelectRight");
		}
		Run("send Controller VehicleSelect");
		for (int i = 0; i < right; i++)
		{
			Run("send Controller VehicleSelectRight");
		}
		// The 1 s wait gives the spawned vehicle time to settle before the test drives it.
		Run("send Controller StartGame", "wait 1");
	}

	// Gas over the ramp ahead of the spawn, rolling while off it; returns the stunt shown just before landing.
	string Jump(float roll)
	{
		Run("axis Gas 1");
		// Holding gas until no wheel touches the ground means the car is on the ramp ahead of the
		// spawn.
		while (Car.oneGrounded)
		{
			Frames(1);
		}
		Run("axis Roll " + roll);
		string stunt = null;
		// Reads TempScore each airborne frame and stops on landing or crash. The returned value is
		// the last reading before touchdown, and it is null only if the car crashed before the
		// first airborne frame.
		for (VehicleParent v = Car; !v.oneGrounded && !v.crashing; Frames(1))
		{
			stunt = Hud("TempScore");
		}
		Run("axis Roll 0");
		return stunt;
	}

	void Crash(int times)
	{
		for (int i = 0; i < times; i++)
		{
			// Each call is one more crash into the same cone, so damage builds up.
			Run("crash ClassicMap/Cones/Cone");
		}
	}

	[Fact]
	public void MapSelect_ClassicAndBlockArena()
	{
		Run("send Controller ModeSelect", "send Controller MapSelect");
		Assert.False(Shown("ModeSelect"));
		Assert.Equal("Classic Map", Label("MapSelect/MapName/Label"));
		Assert.True(Shown("MapSelect/LevelBG/Classic"));
		Assert.False(Shown("MapSelect/FreeRoamOnly"));
		Run("send Controller MapSelectRight");
		Assert.Equal("Block Arena", Label("MapSelect/MapName/Label"));
		Assert.True(Shown("MapSelect/LevelBG/Blocks") && Shown("MapSelect/FreeRoamOnly") && !Shown("MapSelect/LevelBG/Classic"));
		Run("send Controller MapSelectLeft");
		Assert.Equal("Classic Map", Label("MapSelect/MapName/Label"));
		// Left from the first map wraps around to the last.
		Run("send Controller MapSelectLeft");
		Assert.Equal("Block Arena", Label("MapSelect/MapName/Label"));
		Run("send Controller MapSelectBack");
		Assert.False(Shown("MapSelect"));
		Assert.True(Shown("ModeSelect"));
	}

	[Fact]
	public void VehicleSelect_WalksWrapsColoursAndBack()
	{
		Run("send Controller ModeSelect", "send Controller MapSelect", "send Controller VehicleSelect");
		Assert.Equal("Highscore Enabled", Label("VehicleSelect/ModeHelp/Label"));
		Assert.True(ControlScript.challengeMode && Shown("VehicleSelect/ModeButtonFree"));
		// The free version hides the mode and colour buttons: challenge mode and white paint only.
		Assert.Equal("no shown button sends ModeToggle\nno shown button sends VehicleSelectColour\n", Run("send Controller ModeToggle", "send Controller VehicleSelectColour"));
		Assert.True(ControlScript.challengeMode);
		// Runs Names.Length + 1 times, so the last step checks that going right past Sports Car
		// wraps back to RWD Car.
		for (int i = 0; i <= Names.Length; i++)
		{
			int k = i % Names.Length;
			Assert.Equal(Names[k], Label("VehicleSelect/VehicleName/Label"));
			VehicleParent preview = Assert.Single(Vehicles);
			Assert.Equal(ControlScript.Instance.vehicles[Levels.Ids[k]].name + "(Clone)", preview.name);
			Near(ControlScript.Instance.spawnPointVS, preview.transform.position);
			Assert.Equal(Color.white, Paint(preview.gameObject));
			Run("send Controller VehicleSelectRight");
		}
		// Twelve right presses land on index 1, and two left presses wrap back to index 10, Sports
		// Car.
		Run("send Controller VehicleSelectLeft", "send Controller VehicleSelectLeft");
		Assert.Equal("Sports Car", Label("VehicleSelect/VehicleName/Label"));
		Assert.Equal("SportsCar(Clone)", Assert.Single(Vehicles).name);
		// Going back removes the preview vehicle.
		Run("send Controller VehicleSelectBack");
		Assert.Empty(Vehicles);
		Assert.True(Shown("MapSelect") && !Shown("VehicleSelect"));
	}

	[Fact]
	public void Play_TankInFreeRoamSpawnsAtTheSpawn()
	{
		Play(6, blockArena: true);
		Assert.True(Shown("InGame") && !Shown("VehicleSelect"));
		VehicleParent car = Assert.Single(Vehicles);
		Assert.Equal("Tank(Clone)", car.name);
		// The stored spawn point is 7 up, and the car comes to rest at 0.5.
		Near(new Vector3(130f, 7f, 700f), ControlScript.spawnPoint);
		Near(new Vector3(130f, 0.5f, 700f), car.transform.position);
		// The per-vehicle pref counts starts: this is the Tank's first.
		Assert.Equal(1, PlayerPrefs.GetInt("Tank"));
		Assert.Same(car.transform, ControlScript.camScript.target);
		Assert.Same(car.transform, GameObject.Find("HUD").GetComponent<HUDScript>().target);
		Assert.Same(car.transform, ControlScript.jumpScript.target);
		Assert.True(Shown("InGame/FireButton") && Shown("InGame/TankTutorial"));
	}

	[Fact]
	public void Drive_SpeedGearFuelBoostSteerAndHud()
	{
		Play();
		Assert.True(Map("StandardPickups").gameObject.activeSelf);
		Assert.Equal("N", Hud("Gear"));
		Run("axis Gas 1", "wait 2");
		VehicleParent car = Car;
		Assert.True(int.Parse(Hud("Speed")) > 40, Hud("Speed"));
		Assert.Equal("3", Hud("Gear"));
		// The label is the fuel fraction times 100 with one decimal.
		Assert.Equal("Fuel: " + (car.fuel * 100f).ToString("f1"), Hud("Fuel"));
		Assert.True(car.fuel < 0.97f);
		Assert.Equal("Health: 100.0", Hud("Health"));
		Assert.Equal("Score: 0", Hud("Score"));
		Assert.Equal("Stunt: 0", Hud("TempScore"));
		Assert.Matches(new Regex(@"^Survival Time: 0:0[23]\.\d\d$"), Hud("Timer"));
		Run("wait 2");
		// After 4 s at full gas the car holds its top speed of about 40.
		Assert.Equal(40f, car.forwardSpeed, 1);
		Run("axis Boost 1", "wait 1");
		Assert.True(car.boosting && car.boost < 1f && car.forwardSpeed > 45f);
		float boost = car.boost;
		Run("axis Boost 0", "wait 1");
		// Boost drains while held and refills once released.
		Assert.True(!car.boosting && car.boost > boost);
		Run("axis Horizontal 1", "wait 0.5");
		Assert.True(car.transform.forward.x > 0.5f);
		Run("axis Horizontal -1", "wait 0.5", "axis Horizontal 0", "axis Gas 0");
		// Steering left for the same time brings the heading back near straight ahead.
		Assert.True(car.transform.forward.x < 0.2f);
	}

	[Fact]
	public void CameraButtons_SwitchModeAndPosition()
	{
		Play();
		CameraScript cam = ControlScript.camScript;
		Run("key Camera Mode");
		Assert.True(cam.mode);
		// The position key takes a moment to apply. It sets pos to 1 and parents the camera.
		Run("key Camera Pos", "wait 0.1");
		Assert.Equal(1, cam.pos);
		Assert.NotNull(cam.transform.parent);
		Run("send Main Camera ChangeCamera");
		Assert.Equal(0, cam.pos);
		Run("key Camera Mode");
		Assert.False(cam.mode);
	}

	[Theory]
	[InlineData(0f)]
	[InlineData(1f)]
	public void Stunt_BankedOnUprightLanding_LostOnCrash(float roll)
	{
		Play();
		string stunt = Jump(roll);
		VehicleParent car = Car;
		// Substring(7) skips the "Stunt: " prefix and leaves the number.
		Assert.True(int.Parse(stunt.Substring(7)) > 100, stunt);
		Run("wait 0.1");
		Assert.Equal(0f, car.tempScore);
		if (roll == 0f)
		{
			// An upright landing moves the stunt into the score and starts a boost chain of 1. A
			// rolled landing crashes and loses it.
			Assert.Equal(stunt.Substring(7), car.score.ToString("n0"));
			Assert.Equal(1, car.boostChain);
			Assert.False(car.crashing);
		}
		else
		{
			Assert.Equal(0f, car.score);
			Assert.True(car.crashing);
		}
		Assert.Equal("Score: " + car.score.ToString("n0"), Hud("Score"));
	}

	[Fact]
	public void ResetAndRespawnButtons()
	{
		Play();
		Run("axis Gas 1");
		while (Car.oneGrounded)
		{
			Frames(1);
		}
		// A short roll in the air leaves the car tilted, so transform.up.y drops below 0.9.
		Run("axis Roll 1", "wait 0.2", "axis Roll 0", "axis Gas 0");
		VehicleParent car = Car;
		Vector3 at = car.transform.position;
		Assert.True(car.transform.up.y < 0.9f);
		Run("key Reset");
		// Reset stands the car upright where it is, lifted more than 1 unit.
		Assert.Equal(1f, car.transform.up.y, 3);
		Assert.Equal(at.z, car.transform.position.z, 0);
		Assert.True(car.transform.position.y > at.y + 1f);
		Run("wait 2", "key Respawn");
		// Respawn returns the car to the classic spawn at z 0, above the ground and facing +z.
		Assert.Equal(0f, car.transform.position.z, 1);
		Assert.True(car.transform.position.y > 6f);
		Near(Vector3.forward, car.transform.forward);
	}

	// Block Arena is free roam only: no fuel burnt, no survival time; off its edge the car comes back at its spawn.
	[Fact]
	public void BlockArena_FreeRoam_FallLimitReturnsToItsSpawn()
	{
		Run("send Controller ModeSelect", "send Controller MapSelect", "send Controller MapSelectRight", "send Controller VehicleSelect");
		Assert.False(ControlScript.challengeMode);
		Assert.True(Shown("VehicleSelect/FreeRoamOnly") && !Shown("VehicleSelect/ModeButtonFree"));
		Assert.Equal("Highscore Disabled", Label("VehicleSelect/ModeHelp/Label"));
		Run("send Controller StartGame", "wait 1");
		Assert.False(GameHost.Find("ClassicMap").activeSelf);
		Assert.True(GameHost.Find("BlockMap").activeSelf);
		VehicleParent car = Car;
		Near(new Vector3(130f, 0.5f, 700f), car.transform.position);
		Run("axis Gas 1");
		float lowest = 0f;
		// lowest starts at 0, so the loop keeps going until the car has fallen below ground and
		// has also come back to z at or below 1000.
		while (car.transform.position.z > 1000f || lowest == 0f)
		{
			Frames(1);
			lowest = Mathf.Min(lowest, car.transform.position.y);
		}
		// The fall limit lies about 50 below the arena, and the car is put back at its spawn, 7
		// up, before it drops lower.
		Assert.True(lowest < -45f && lowest > -55f);
		Near(new Vector3(130f, 7f, 700f), car.transform.position);
		Assert.True(car.crashing);
		// Free roam burns no fuel and counts no survival time.
		Assert.Equal(1f, car.fuel);
		Assert.Equal(0f, car.survivalTime);
		Assert.True(Shown("InGame"));
	}

	[Fact]
	public void GameOver_OutOfFuel_FirstShowsPremiumPopup()
	{
		Play();
		Assert.Equal("Fuel: 99.6", Hud("Fuel"));	// the engine burns fuel at idle too
		Jump(0f);
		VehicleParent car = Car;
		Assert.True(car.score > 0f);
		while (car.fuel > 0f)
		{
			Assert.True(Shown("InGame"));
			Frames(1);
		}
		Run("axis Gas 0");
		// Right after the fuel runs out, the HUD and both screens are hidden until the popup
		// appears about 1 s later.
		Assert.False(Shown("InGame") || Shown("GameOver") || GameObject.Find("HUD"));
		Run("wait 0.9");
		Assert.False(Shown("PremiumPopup"));
		Run("wait 0.15");
		Assert.True(Shown("PremiumPopup"));
		// The total is score plus survival time, and the highscore pref stores its integer part.
		float total = car.score + car.survivalTime;
		Assert.True(car.survivalTime > 50f && car.survivalTime < 52f, car.survivalTime.ToString());
		Run("send Controller ClosePremiumPopup");
		Assert.False(Shown("PremiumPopup"));
		Assert.True(Shown("GameOver") && Shown("GameOver/RetryButtonFree"));
		Assert.Equal("Out of fuel!", Label("GameOver/FailedReason/Label"));
		Assert.Equal("Total Score:\n" + total.ToString("n0"), Label("GameOver/TotalScoreText/Label"));
		Assert.Equal((int)total, PlayerPrefs.GetInt("Highscore"));
		Assert.Equal("HighScore:\n" + ((int)total).ToString("n0"), Label("GameOver/HighScoreText/Label"));
		// Closing the popup does not set the pref that skips it.
		Assert.Equal(0, PlayerPrefs.GetInt("PremiumPopup"));
	}

	// Run 1 ends by damage and sets the highscore; a lower run 2 keeps it; DoNotShowPremiumPopup skips the popup next start.
	[Fact]
	public void Damage_GameOver_KeepsHigherHighscore_PopupPrefSkipsItNextStart()
	{
		Play();
		Run("axis Gas 1", "wait 4");
		Crash(1);
		VehicleParent car = Car;
		// A single cone crash at speed does 0.7 damage, which shows as Health 30.0.
		Assert.Equal(0.7f, car.damage, 2);
		Assert.Equal("Health: 30.0", Hud("Health"));
		Assert.True(Shown("InGame"));
		Crash(2);
		// Two more crashes end the run. This is the first game over of the process, so the popup
		// comes first.
		Run("axis Gas 0", "wait 1.05");
		Assert.True(Shown("PremiumPopup") && !Shown("GameOver"));
		Run("send Controller DoNotShowPremiumPopup");
		Assert.Equal(1, PlayerPrefs.GetInt("PremiumPopup"));
		Assert.Equal("Too much damage!", Label("GameOver/FailedReason/Label"));
		int best = (int)(car.score + car.survivalTime);
		Assert.Equal(best, PlayerPrefs.GetInt("Highscore"));

		Run("send Controller Respawn", "wait 1", "axis Gas 1", "wait 3");
		Crash(3);
		// Respawn creates a new vehicle, so the reference is fetched again.
		car = Car;
		// On the second game over in the same process, the popup is skipped.
		Assert.True(Shown("GameOver") && !Shown("PremiumPopup"));
		Assert.True(car.score + car.survivalTime < best);
		Assert.Equal("Total Score:\n" + (car.score + car.survivalTime).ToString("n0"), Label("GameOver/TotalScoreText/Label"));
		Assert.Equal("HighScore:\n" + best.ToString("n0"), Label("GameOver/HighScoreText/Label"));
		Assert.Equal(best, PlayerPrefs.GetInt("Highscore"));

		string path = Path.GetTempFileName();
		// Saving prefs to a temporary file lets a new GameHost load them like a second launch.
		PlayerPrefs.path = path;
		PlayerPrefs.Save();
		ControlScript.firstGameOver = true; // a new process starts with the static's first value
		new GameHost(path).Start();
		// Gives the new host time to start before the menus are used.
		host.Wait(6f);
		File.Delete(path);
		Play();
		Run("axis Gas 1", "wait 3");
		Crash(3);
		Assert.True(Shown("GameOver"));
		// The new launch reads the DoNotShowPremiumPopup pref, so even its first game over skips
		// the popup.
		Assert.False(Shown("PremiumPopup"));
		Assert.Equal("HighScore:\n" + best.ToString("n0"), Label("GameOver/HighScoreText/Label"));
	}

	[Fact]
	public void PremiumPopup_BuyOpensThePremiumLink()
	{
		Play();
		Run("axis Gas 1", "wait 3");
		Crash(3);
		Run("wait 1.05");
		Assert.True(Shown("PremiumPopup"));
		StringWriter output = new StringWriter();
		TextWriter old = Console.Out;
		// The buy action prints "open" and the link to the console, which is captured here.
		Console.SetOut(output);
		Run("send Controller BuyPremiumVersionPopup");
		Console.SetOut(old);
		Assert.Equal("open " + ControlScript.premiumLink, output.ToString().Trim());
		Assert.False(Shown("PremiumPopup"));
		Assert.True(Shown("GameOver"));
	}

	[Fact]
	public void RetryAndMenu_RespawnSameVehicle_MenuRestartEscape()
	{
		Play(1);
		Run("axis Gas 1", "wait 1", "send Controller Respawn");
		// The HUD is already drawn in the first frame after the reload, with full health.
		Assert.Contains("HUD/Health: Health: 100.0\n", GameHost.Show());	// drawn as soon as the reload is shown
		Run("axis Gas 0", "wait 1");
		VehicleParent car = Assert.Single(Vehicles);
		Assert.Equal("Bike(Clone)", car.name);
		Near(new Vector3(0f, 0.5f, 0f), car.transform.position);
		Assert.True(Shown("InGame") && !Shown("MainMenu") && !Shown("Loading"));
		// Starting the Bike counts 1, and the respawn counts another.
		Assert.Equal(2, PlayerPrefs.GetInt("Bike"));

		Run("send Controller BacktoMenu");
		Assert.Contains("MainMenu/TitleFree\n", GameHost.Show());
		Assert.DoesNotContain("MainMenu/Title\n", GameHost.Show());
		Assert.True(Shown("MainMenu") && !Shown("InGame"));
		Assert.Empty(Vehicles);

		Play();
		Run("key Restart", "wait 0.5");
		Assert.True(Shown("MainMenu"));
		Assert.Empty(Vehicles);

		Play();
		Run("key escape", "wait 0.1");
		Assert.True(Shown("InGame"));
		Run("wait 0.15");
		Assert.True(Shown("MainMenu") && !Shown("InGame"));
		Assert.Empty(Vehicles);
		// Two more starts bring the Bike to 4, which means vehicle select kept the Bike between
		// visits.
		Assert.Equal(4, PlayerPrefs.GetInt("Bike"));

		Run("send Controller ModeSelect", "send Controller MapSelect", "send Controller MapSelectRight", "send Controller VehicleSelect");
		// The respawn here checks that reloading keeps the Block Arena in free roam.
		Run("send Controller StartGame", "wait 1", "send Controller Respawn", "wait 1");
		Assert.False(ControlScript.challengeMode);	// Block Arena stays free roam
	}

	[Fact]
	public void TankFire_BulletFliesPushesExplodesAndVanishes()
	{
		Play(6);
		Transform turret = Car.transform.Find("Turret");
		Transform ball = Map("Ballpit/Balls/Ball");
		// The ball sits 5 units in front of the turret, in the bullet's path.
		ball.position = turret.position + turret.forward * 5f; // a ball bounced up in front of the tank
		Run("send Controller Fire");
		EvtenoBullet bullet = Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(EvtenoBullet)).Cast<EvtenoBullet>());
		Assert.Equal(0f, bullet.transform.position.x, 3);
		Assert.True(bullet.transform.position.z > turret.position.z + 2f);
		Assert.True(bullet.collider.enabled);
		// The bullet hits the ball directly, pushing it forward along +z, and is destroyed in the
		// next frame, leaving an explosion that lasts about 10 s.
		Engine.Trigger(bullet.collider, ball.collider, true);
		Assert.True(ball.rigidbody.velocity.z > 1f);
		Run("wait 0.02");
		Assert.False(bullet);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Run("wait 10.1");
		Assert.Null(GameObject.Find("Explosion(Clone)"));

		Run("send Controller Fire");
		bullet = (EvtenoBullet)UnityEngine.Object.FindObjectOfType(typeof(EvtenoBullet));
		float z = bullet.transform.position.z;
		Run("wait 1");
		float flown = bullet.transform.position.z - z;
		Assert.True(flown > 100f);
		// A shot that hits nothing is removed after about 2 s and leaves no explosion.
		Run("wait 1.05");
		Assert.False(bullet);
		Assert.Null(GameObject.Find("Explosion(Clone)"));

		Run("send Controller Fire");	// at 30 frames a second it flies as far in a second
		bullet = (EvtenoBullet)UnityEngine.Object.FindObjectOfType(typeof(EvtenoBullet));
		z = bullet.transform.position.z;
		for (int i = 0; i < 30; i++)
		{
			Engine.Frame(1f / 30f);
		}
		// Flying 30 frames of 1/30 s covers the same distance as one second at the host's frame
		// time, within 2 units.
		Assert.InRange(bullet.transform.position.z - z, flown - 2f, flown + 2f);
	}

	[Fact]
	public void CourseObjects()
	{
		Play();
		Run("axis Gas 1", "wait 1", "touch ClassicMap/RocketJump", "untouch ClassicMap/RocketJump", "axis Gas 0", "wait 0.1");
		VehicleParent car = Car;
		// The rocket jump acts only after a short delay, then launches the car upward at more than
		// 40 and crashes it shortly after.
		Assert.True(car.rigidbody.velocity.y < 1f);
		Run("wait 0.15");
		Assert.True(car.rigidbody.velocity.y > 40f && !car.crashing);
		Run("wait 0.2");
		Assert.True(car.crashing);

		Transform cam = ControlScript.cam;
		Run("touch ClassicMap/CoinDrop");
		Assert.False(ControlScript.camScript.enabled);
		// While the car is inside CoinDrop, the follow camera is off and the view is fixed at
		// CamView.
		Near(Map("CoinDrop/CamView").position, cam.position);
		Run("untouch ClassicMap/CoinDrop");
		Assert.True(ControlScript.camScript.enabled);

		Transform goal = GameHost.Find("ClassicMap/GoalReward").transform;
		Engine.Trigger(Map("Ballpit/Balls/Ball").collider, Map("Goal").collider, true);
		Run("wait 1");
		// After the goal is scored, GoalReward slides along z to about -239.75 over roughly 4 s.
		Assert.Equal(-233f, goal.position.z, 0);
		Run("wait 3");
		Assert.Equal(-239.75f, goal.position.z, 1);

		string[] turning = { "Fan", "SpinningObstacle", "Pendulum", "StandardPickups/Capsule" };
		Quaternion[] before = turning.Select(n => Map(n).rotation).ToArray();
		Map("CrateParticle").rotation = Quaternion.Euler(30f, 60f, 90f);
		Run("wait 0.3");
		for (int i = 0; i < turning.Length; i++)
		{
			// Each of these objects turns more than 3 degrees within 0.3 s.
			Assert.True(Quaternion.Angle(before[i], Map(turning[i]).rotation) > 3f, turning[i]);
		}
		// CrateParticle is reset to no rotation whatever it was set to, and the sign turns to face
		// the camera.
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, Map("CrateParticle").rotation), 2);
		Transform sign = Map("Sign");
		Assert.Equal(1f, Vector3.Dot(sign.forward, (cam.position - sign.position).normalized), 3);

		Transform walls = Map("Walls");
		// The walls are merged into a single 6-vertex mesh, and the separate wall objects are
		// switched off.
		Assert.Equal(6, walls.GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.False(walls.Find("Wall0").gameObject.activeSelf || walls.Find("Wall1").gameObject.activeSelf);
	}

	[Fact]
	public void TireMarks_LaidWhileSkidding_FadeAndVanishAfterTireMarkTime()
	{
		Play();
		Run("axis Gas 1", "wait 3", "axis Horizontal 1", "wait 0.5");
		Assert.True(Car.drifting);
		TireMarkScript[] marks = UnityEngine.Object.FindObjectsOfType(typeof(TireMarkScript)).Cast<TireMarkScript>().ToArray();
		// Drifting lays one mark per wheel, and each mark builds its mesh as it goes.
		Assert.Equal(4, marks.Length);
		Assert.True(marks.All(m => !m.done && m.GetComponent<MeshFilter>().mesh.vertices.Length >= 4));
		Run("axis Horizontal 0", "axis Gas 0");
		while (!marks[0].done)
		{
			Frames(1);
		}
		Assert.False(Car.drifting);
		Assert.True(marks.All(m => m.done));
		Mesh mesh = marks[0].GetComponent<MeshFilter>().mesh;
		// tireMarkTime is in milliseconds. 0.2 s before it ends the marks are still fully opaque,
		// 0.4 s after they are fading, and 1.4 s after they are destroyed.
		Run("wait " + (ControlScript.tireMarkTime / 1000f - 0.2f));
		Assert.Equal(1f, mesh.colors.Max(c => c.a));
		Run("wait 0.6");
		Assert.True(marks.All(m => m));
		Assert.InRange(mesh.colors.Max(c => c.a), 0.1f, 0.9f);
		Run("wait 1");
		Assert.True(marks.All(m => !m));
	}

	[Fact]
	public void PoppedWheel_SparkFollowsIt()
	{
		Play();
		Run("touch ClassicMap/Spikes");
		VehicleParent car = Car;
		// The spikes pop all four wheels, and each popped wheel gets one spark.
		Assert.True(car.wheels.All(w => w.popped));
		SparkScript[] sparks = UnityEngine.Object.FindObjectsOfType(typeof(SparkScript)).Cast<SparkScript>().ToArray();
		Assert.Equal(4, sparks.Length);
		Run("axis Gas 1", "wait 2");
		Assert.True(car.transform.position.z > 10f);
		foreach (SparkScript spark in sparks)
		{
			CarWheelScript wheel = spark.target.GetComponent<CarWheelScript>();
			Assert.Contains(wheel, car.wheels);
			// Each spark sits at its wheel's sparkPos while the car moves.
			Assert.Equal(0f, (spark.transform.position - wheel.sparkPos).magnitude, 3);
			Assert.True(Mathf.Abs(spark.transform.position.z - wheel.transform.position.z) < 1f);
		}
	}
}
