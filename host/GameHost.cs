using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using ExitGames.Client.Photon;

// The host plays Unity's part: it builds the levels (Levels), runs the frame loop and carries out the commands.
public class GameHost
{
	public const float FrameTime = 1f / 60f;
	// The scripts that the interface's buttons target (the camera button's CameraScript, the pedals' VehicleParent, the inputs' UIInput among them).
	static readonly Type[] ButtonTargets = { typeof(ControlScript), typeof(CurrencyManager), typeof(RandomMatchmaker), typeof(CameraScript), typeof(PhotonController), typeof(UpdatesPopup), typeof(VehicleParent), typeof(UIInput) };
	// The buttons' handlers that ControlScript and RandomMatchmaker keep private (their buttons send by SendMessage).
	static readonly string[] PrivateHandlers = { "Respawn", "StartGame", "VehicleSelect", "VehicleSelectLeft", "VehicleSelectRight", "VehicleSelectBack", "ModeSelectMultiPlayerLocal", "ModeSelectMultiPlayerOnline", "ModeSelectBack", "LoginButton", "OnlineLobbyBack", "DisconnectedBack", "MoreGamesMainMenu", "MoreGamesGameOver", "IASMainMenu", "IASGameOver", "Settings", "GraphicsToggle", "SoundToggle", "Fire" };
	// The messages whose buttons the game shows and hides, with those buttons under NGUI: a hidden button is not pressed.
	static readonly Dictionary<string, string[]> ShownButtons = new Dictionary<string, string[]>
	{
		{ "ModeToggle", new[] { "VehicleSelect/ModeButton" } },
		{ "VehicleSelectColour", new[] { "VehicleSelect/ColourButton", "OnlineGarage/ColourChange" } },
		{ "BuyUpgrade", new[] { "OnlineGarage/TuningPopup", "OnlineGarage/AppearancePopup" } },
		{ "BuyVehicle", new[] { "OnlineGarage/PadlockBG" } },
	};
	readonly string prefsPath;

	public GameHost(string prefsPath)
	{
		this.prefsPath = prefsPath;
	}

	public bool Quit { get { return Engine.quitRequested; } }

	public void Start()
	{
		Engine.Reset();
		PhotonServer.Reset();
		// Level 1 takes as long to load as on the phone, so the preloader's texts are seen.
		Engine.asyncLoadTime = 5.5f;
		PlayerPrefs.path = prefsPath;
		PlayerPrefs.Load();
		// Unity keeps the quality level the game last set; ControlScript.Start compares it with the saved one.
		QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("GraphicsLevel", 2), false);
		Levels.Register();
		Engine.LoadLevel(0);
	}

	public void Stop()
	{
		PlayerPrefs.Save();
	}

	public void Wait(float seconds)
	{
		for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--)
		{
			Engine.Frame(FrameTime);
		}
	}

	public string Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return string.Empty;
		}
		string[] words = line.Split(' ');
		string rest = line.Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "show": return Show();
			case "prefs": return string.Join("", PlayerPrefs.Lines().Select(l => l + "\n"));
			case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); return string.Empty;
			case "send":
				// The path may hold spaces ("Main Camera"): it is the shortest run of words naming an object.
				int n = 2;
				while (n < words.Length - 1 && Lookup(string.Join(" ", words.Skip(1).Take(n - 1))) == null)
				{
					n++;
				}
				GameObject target = Find(string.Join(" ", words.Skip(1).Take(n - 1)));
				string argument = words.Length > n + 1 ? string.Join(" ", words.Skip(n + 1)) : null;
				if (!ButtonSends(target, words[n], argument))
				{
					return "no button sends " + words[n] + "\n";
				}
				if (!ButtonShown(words[n]))
				{
					return "no shown button sends " + words[n] + "\n";
				}
				if (argument == null) target.SendMessage(words[n]); else target.SendMessage(words[n], argument);
				break;
			case "key": Input.Press(rest); break;
			case "axis": Input.SetAxis(string.Join(" ", words.Skip(1).Take(words.Length - 2)), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture)); break;
			case "room": PhotonServer.OpenRoom(string.Join(" ", words.Skip(1).Take(words.Length - 2)), int.Parse(words[words.Length - 1])); break;
			case "join": Join(words); break;
			case "leave": PhotonServer.Leave(rest); break;
			case "rpc": PhotonServer.Rpc(words[1], words[2], words.Skip(3).Cast<object>().ToArray()); break;
			case "hold": PhotonServer.Hold(words[1] == "on"); break;
			case "touch": Engine.Trigger(CarFront(), Find(rest).GetComponent<Collider>(), true); break;
			case "untouch": Engine.Trigger(CarFront(), Find(rest).GetComponent<Collider>(), false); break;
			case "crash": Crash(Find(rest)); break;
			case "notify": GameThrive.Notify(rest); break;
			case "banner": MoreGamers.DeliverBanner(rest); break;
			case "ping": PhotonServer.ping = int.Parse(rest); break;
			default: return "unknown command: " + words[0] + "\n";
		}
		int loads = Engine.loads;
		Engine.Frame(FrameTime);
		if (Engine.loads != loads)
		{
			// A level loaded at the end of that frame sets itself up in the next one (Start; ControlScript spawns the
			// car in OnGUI) and Unity first draws it whole in the one after.
			Wait(2 * FrameTime);
		}
		return string.Empty;
	}

	// What a button can send: a public method of a button target (or one of the private handlers), taking nothing or
	// one string (NGUI's events), or the typing that UICamera sends an input.
	static bool ButtonSends(GameObject target, string method, string argument)
	{
		Type[] parameters = argument == null ? Type.EmptyTypes : new[] { typeof(string) };
		BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | (PrivateHandlers.Contains(method) ? BindingFlags.NonPublic : 0);
		return target.GetComponents<MonoBehaviour>().Where(c => ButtonTargets.Contains(c.GetType())).Any(c => c is UIInput
			? method == "OnInput" && argument != null
			: c.GetType().GetMethod(method, flags, null, parameters, null) != null);
	}

	// Whether a button that sends the message shows (it and every parent active), for the messages that ShownButtons holds.
	static bool ButtonShown(string method)
	{
		string[] buttons;
		if (!ShownButtons.TryGetValue(method, out buttons))
		{
			return true;
		}
		return buttons.Select(path => Lookup("NGUI/" + path)).Any(button => button && button.activeInHierarchy);
	}

	// An object by path: its first part names a root object of the scene (active or not), the rest is found below it;
	// a plain name that no root object has is found anywhere in the scene, as GameObject.Find does.
	public static GameObject Find(string path)
	{
		GameObject found = Lookup(path);
		if (found == null)
		{
			throw new ArgumentException("no object " + path);
		}
		return found;
	}

	static GameObject Lookup(string path)
	{
		string[] parts = path.Split(new[] { '/' }, 2);
		GameObject root = Engine.Roots().Where(r => r.name == parts[0]).OrderBy(r => r.activeSelf ? 0 : 1).FirstOrDefault();
		Transform found = root == null || parts.Length == 1 ? (root ? root.transform : null) : root.transform.Find(parts[1]);
		return found ? found.gameObject : parts.Length == 1 ? GameObject.Find(path) : null;
	}

	// The player's car: the camera's target, in single player and online alike.
	public static GameObject Car()
	{
		if (ControlScript.camScript == null || ControlScript.camScript.target == null)
		{
			throw new InvalidOperationException("no car");
		}
		return ControlScript.camScript.target.gameObject;
	}

	public static Collider CarFront()
	{
		return Car().GetComponentsInChildren<Collider>(true).First(c => c.name == "frontcol");
	}

	static void Crash(GameObject other)
	{
		GameObject car = Car();
		Vector3 otherVelocity = other.rigidbody ? other.rigidbody.velocity : Vector3.zero;
		Engine.Collide(car.collider, other.GetComponent<Collider>(), car.rigidbody.velocity - otherVelocity);
	}

	static void Join(string[] words)
	{
		string prefab = words.Length > 2 && !words[2].Contains("=") ? words[2] : null;
		// A player who arrives has what every client of the game sets on joining (RandomMatchmaker.OnJoinedRoom),
		// unless the command names other values.
		Hashtable props = new Hashtable();
		if (!PhotonNetwork.playerList.Any(p => !p.isLocal && p.name == words[1]))
		{
			props["score"] = 0;
			props["InfectedStatus"] = "Zombie";
		}
		foreach (string pair in words.Skip(prefab == null ? 2 : 3))
		{
			string[] kv = pair.Split(new[] { '=' }, 2);
			props[kv[0]] = kv[1];
		}
		PhotonServer.Join(words[1], prefab, props);
	}

	// Every shown object under NGUI with its text, then the HUD's texts while it shows.
	public static string Show()
	{
		StringBuilder text = new StringBuilder();
		GameObject ngui = GameObject.FindGameObjectWithTag("NGUI");
		if (ngui)
		{
			ShowTree(ngui.transform, string.Empty, text);
		}
		GameObject hud = GameObject.Find("HUD");
		if (hud)
		{
			foreach (TextMesh mesh in hud.GetComponentsInChildren<TextMesh>())
			{
				text.Append("HUD/" + mesh.name + ": " + Escape(mesh.text) + "\n");
			}
		}
		return text.ToString();
	}

	static void ShowTree(Transform parent, string path, StringBuilder text)
	{
		foreach (Transform child in parent)
		{
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			string line = path + child.name;
			UILabel label = child.GetComponent<UILabel>();
			if (label && !label.enabled)
			{
				ShowTree(child, path + child.name + "/", text);
				continue;
			}
			UIInput input = child.GetComponent<UIInput>();
			UIButton button = child.GetComponent<UIButton>();
			if (label && !input)
			{
				line += ": " + Escape(label.text);
			}
			if (input)
			{
				line += ": [" + Escape(input.value == string.Empty ? input.defaultText : input.value) + "]";
			}
			if (button && !button.isEnabled)
			{
				line += " (disabled)";
			}
			text.Append(line + "\n");
			ShowTree(child, path + child.name + "/", text);
		}
	}

	static string Escape(string s)
	{
		return (s ?? string.Empty).Replace("\n", "\\n");
	}
}
