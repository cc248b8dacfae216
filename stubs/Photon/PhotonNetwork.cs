// Stand-in for Photon PUN's client surface (the Photon Unity Networking SDK is not available here):
// PhotonNetwork, PhotonView, Photon.MonoBehaviour and PhotonHandler, talking to PhotonServer in this process.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
	}
}

public class PhotonView : Photon.MonoBehaviour {
	public PhotonPlayer owner;	// null for scene objects

	// Runs here what this client would run; what goes to the other clients (only server entries here) is logged.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		if (PhotonNetwork.room == null) {
			Debug.Log("Photon: RPC " + methodName + " dropped, not in a room");
			return;
		}
		if (target != PhotonTargets.MasterClient || !PhotonNetwork.isMasterClient) {
			Debug.Log("Photon: RPC " + methodName + "(" + string.Join(", ", parameters) + ") sent to " + target);
		}
		if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient)) {
			Run(gameObject, methodName, parameters);
		}
	}

	// Calls every [RPC] method of that name on the object's behaviours; string arguments are converted to the parameter types.
	internal static bool Run(GameObject go, string methodName, object[] args) {
		bool found = false;
		foreach (UnityEngine.MonoBehaviour b in go.GetComponents<UnityEngine.MonoBehaviour>()) {
			foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (m.Name != methodName || !m.IsDefined(typeof(RPC), true)) continue;
				found = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] a = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++) {
					a[i] = args != null && i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
				}
				try { m.Invoke(b, a); } catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		}
		return found;
	}

	static object Convert(object v, Type t) {
		var inv = System.Globalization.CultureInfo.InvariantCulture;
		if (v == null || t.IsInstanceOfType(v)) return v;
		string s = v as string;
		if (s != null && t == typeof(Vector3)) {
			float[] f = s.Split(',').Select(x => float.Parse(x, inv)).ToArray();
			return new Vector3(f[0], f[1], f[2]);
		}
		if (s != null && t == typeof(bool)) return bool.Parse(s);
		return System.Convert.ChangeType(v, t, inv);
	}
}

// PUN's hidden "PhotonMono" object: delivers the server's queued answers in its Update.
public class PhotonHandler : MonoBehaviour {
	public static CloudRegionCode BestRegionCodeInPreferences = CloudRegionCode.none;

	void Update() {
		PhotonServer.Dispatch();
	}
}

public static class PhotonNetwork {
	public static string gameVersion;
	public static PeerState connectionStateDetailed { get; internal set; }
	public static Room room { get; internal set; }
	public static PhotonPlayer player = new PhotonPlayer(true, -1, string.Empty);

	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static bool isMasterClient { get { return room != null && room.master == player; } }
	public static PhotonPlayer[] playerList { get { return room == null ? new[] { player } : room.players.OrderBy(p => p.ID).ToArray(); } }
	public static int countOfRooms { get { return PhotonServer.rooms.Count; } }

	public static int GetPing() { return PhotonServer.ping; }

	public static RoomInfo[] GetRoomList() {
		return connectionStateDetailed == PeerState.JoinedLobby ? PhotonServer.rooms.Where(r => r.visible).ToArray<RoomInfo>() : new RoomInfo[0];
	}

	public static bool ConnectUsingSettings(string version) { return Connect(version); }

	public static bool ConnectToBestCloudServer(string version) { return Connect(version); }

	static bool Connect(string version) {
		if (connectionStateDetailed != PeerState.PeerCreated && connectionStateDetailed != PeerState.Disconnected) {
			Debug.Log("Photon: connect refused, already " + connectionStateDetailed);
			return false;
		}
		gameVersion = version;
		connectionStateDetailed = PeerState.Connecting;
		PhotonServer.Request(PhotonServer.Connect);
		return true;
	}

	public static void Disconnect() {
		if (connectionStateDetailed == PeerState.PeerCreated || connectionStateDetailed == PeerState.Disconnected) return;
		PhotonServer.LeaveRoom();
		connectionStateDetailed = PeerState.Disconnected;
		PhotonServer.Disconnected();
	}

	/// <summary>
	/// Only the room's name and maximum player count are passed on here; the lobby argument is
	/// ignored.
	/// </summary>
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) {
		if (!Ready("CreateRoom")) return false;
		PhotonServer.Request(() => PhotonServer.CreateRoom(roomName, roomOptions == null ? 0 : roomOptions.maxPlayers));
		return true;
	}

	public static bool JoinRoom(string roomName) {
		if (!Ready("JoinRoom")) return false;
		PhotonServer.Request(() => PhotonServer.JoinRoom(roomName));
		return true;
	}

	public static bool JoinRandomRoom() {
		if (!Ready("JoinRandomRoom")) return false;
		PhotonServer.Request(() => PhotonServer.JoinRoom(null));
		return true;
	}

	static bool Ready(string what) {
		if (connectionStateDetailed != PeerState.JoinedLobby) {
			Debug.LogError("Photon: " + what + " refused, client is " + connectionStateDetailed);
			return false;
		}
		connectionStateDetailed = PeerState.Joining;
		return true;
	}

	/// <summary>
	/// Spawns the prefab with this client as owner even when no room has been joined, and ignores
	/// group and data; PUN instead refuses with an error and returns null outside a room.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data = null) {
		return PhotonServer.Spawn(prefabName, position, rotation, player);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data) {
		if (!isMasterClient) {
			Debug.LogError("Photon: only the master client instantiates scene objects");
			return null;
		}
		return PhotonServer.Spawn(prefabName, position, rotation, null);
	}

	/// <summary>
	/// Removes the object on this client only, whoever owns it; PUN destroys a networked object on
	/// every client.
	/// </summary>
	public static void Destroy(GameObject targetGo) {
		UnityEngine.Object.Destroy(targetGo);
	}
}
