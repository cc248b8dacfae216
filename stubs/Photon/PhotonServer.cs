// Stand-in for the Photon Cloud server (none is reachable here): rooms and other players live in this process;
// the host and tests drive the other players through the public hooks below.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonServer {
	public static int ping = 50;
	internal static readonly List<Room> rooms = new List<Room>();
	static readonly List<KeyValuePair<bool, Action>> queue = new List<KeyValuePair<bool, Action>>();	// (held by Hold, answer)
	static bool hold;
	static int epoch;	// a disconnect drops the answers still on their way
	static PhotonHandler handler;
	static GameObject roomMarker;	// a scene object: gone after a level load, which leaves the room

	// Another client's open room with that many players ("Player 1", "Player 2", ...), created as this game does (6 places).
	public static void OpenRoom(string name, int players) {
		var r = new Room(name, 6);
		for (int i = 0; i < players; i++) {
			r.players.Add(new PhotonPlayer(false, r.nextId, "Player " + r.nextId));
			r.nextId++;
		}
		r.master = r.players.FirstOrDefault();
		rooms.Add(r);
	}

	// A player joins the current room; their client instantiates prefab (if any) owned by them. A player already
	// there only gets the properties merged (and the prefab instantiated).
	public static void Join(string player, string prefab, Hashtable props) {
		Room r = PhotonNetwork.room;
		if (r == null) {
			Debug.Log("Photon: " + player + " cannot join, this client is in no room");
			return;
		}
		PhotonPlayer p = r.players.Find(x => !x.isLocal && x.name == player);
		bool arrived = p == null;
		if (arrived) {
			p = new PhotonPlayer(false, r.nextId++, player);
			r.players.Add(p);
		}
		if (props != null) p.SetCustomProperties(props);
		if (arrived) Send("OnPhotonPlayerConnected", p);
		if (prefab != null) Spawn(prefab, Vector3.zero, Quaternion.identity, p);
	}

	public static void Leave(string player) {
		foreach (Room r in rooms.ToArray()) {
			PhotonPlayer p = r.players.Find(x => !x.isLocal && x.name == player);
			if (p == null) continue;
			RemovePlayer(r, p);
			if (r != PhotonNetwork.room) continue;
			foreach (PhotonView v in UnityEngine.Object.FindObjectsOfType(typeof(PhotonView))) {
				if (v.owner == p) UnityEngine.Object.Destroy(v.gameObject);
			}
			Send("OnPhotonPlayerDisconnected", p);
		}
	}

	// Their client sends an RPC to this one: it runs on the first view whose object has that [RPC] method.
	public static void Rpc(string player, string method, params object[] args) {
		foreach (PhotonView v in UnityEngine.Object.FindObjectsOfType(typeof(PhotonView))) {
			if (PhotonView.Run(v.gameObject, method, args)) return;
		}
		Debug.LogError("Photon: no view has an RPC " + method + " (from " + player + ")");
	}

	public static void Hold(bool on) { hold = on; }

	// The connection drops (the network is lost), as no request of this client's: OnDisconnectedFromPhoton follows.
	public static void Drop() { PhotonNetwork.Disconnect(); }

	public static PhotonPlayer Find(string player) {
		Room r = PhotonNetwork.room;
		return (r == null ? null : r.players.Find(x => x.name == player)) ?? rooms.SelectMany(x => x.players).FirstOrDefault(x => x.name == player);
	}

	public static void Reset() {
		rooms.Clear();
		queue.Clear();
		hold = false;
		epoch++;
		ping = 50;
		handler = null;
		roomMarker = null;
		PhotonNetwork.room = null;
		PhotonNetwork.connectionStateDetailed = PeerState.PeerCreated;
		PhotonNetwork.player = new PhotonPlayer(true, -1, string.Empty);
		PhotonNetwork.gameVersion = null;
		PhotonHandler.BestRegionCodeInPreferences = CloudRegionCode.none;
	}

	// ---- the client side's plumbing ----

	internal static void Request(Action answer) {
		int e = epoch;
		Enqueue(true, () => { if (e == epoch) answer(); });
	}

	internal static void Disconnected() {
		epoch++;
		Enqueue(false, () => Send("OnDisconnectedFromPhoton"));
	}

	static void Enqueue(bool held, Action a) {
		if (handler == null) {
			var go = new GameObject("PhotonMono");
			handler = go.AddComponent<PhotonHandler>();
			UnityEngine.Object.DontDestroyOnLoad(go);
		}
		queue.Add(new KeyValuePair<bool, Action>(held, a));
	}

	internal static void Dispatch() {
		if (PhotonNetwork.room != null && roomMarker == null) {
			LeaveRoom();
			PhotonNetwork.connectionStateDetailed = PeerState.JoinedLobby;
			Send("OnJoinedLobby");
		}
		var now = queue.ToArray();
		queue.Clear();
		foreach (var q in now) {
			if (q.Key && hold) queue.Add(q); else q.Value();
		}
	}

	// Every PUN callback goes to every active MonoBehaviour's object.
	internal static void Send(string method, object arg = null) {
		var gos = new List<GameObject>();
		foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour))) {
			if (!gos.Contains(b.gameObject)) gos.Add(b.gameObject);
		}
		foreach (GameObject go in gos) {
			if (arg == null) go.SendMessage(method, SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	internal static GameObject Spawn(string prefab, Vector3 pos, Quaternion rot, PhotonPlayer owner) {
		UnityEngine.Object asset = Resources.Load(prefab);
		if (asset == null) {
			Debug.LogError("Photon: no prefab " + prefab);
			return null;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(asset, pos, rot);
		PhotonView v = go.GetComponent<PhotonView>();
		if (v == null) v = go.AddComponent<PhotonView>();
		v.owner = owner;
		return go;
	}

	// ---- the server's answers ----

	internal static void Connect() {
		PhotonNetwork.connectionStateDetailed = PeerState.JoinedLobby;
		PhotonHandler.BestRegionCodeInPreferences = CloudRegionCode.eu;
		Send("OnJoinedLobby");
	}

	internal static void CreateRoom(string name, int maxPlayers) {
		if (rooms.Any(r => r.name == name)) {
			Fail("OnPhotonCreateRoomFailed", ErrorCode.GameIdAlreadyExists, "A game with this name exists already.");
			return;
		}
		var room = new Room(name, maxPlayers);
		rooms.Add(room);
		Enter(room);
		Send("OnJoinedRoom");
	}

	// name null: a random open room.
	internal static void JoinRoom(string name) {
		if (name == null) {
			Room open = rooms.FirstOrDefault(r => r.visible && !r.full);
			if (open == null) Fail("OnPhotonRandomJoinFailed", ErrorCode.NoRandomMatchFound, "No match found.");
			else { Enter(open); Send("OnJoinedRoom"); }
			return;
		}
		Room room = rooms.FirstOrDefault(r => r.name == name);
		if (room == null) Fail("OnPhotonJoinRoomFailed", ErrorCode.GameDoesNotExist, "Game does not exist.");
		else if (room.full) Fail("OnPhotonJoinRoomFailed", ErrorCode.GameFull, "Game full.");
		else { Enter(room); Send("OnJoinedRoom"); }
	}

	static void Fail(string callback, int code, string message) {
		PhotonNetwork.connectionStateDetailed = PeerState.JoinedLobby;
		Send(callback, new object[] { (short)code, message });
	}

	static void Enter(Room room) {
		PhotonPlayer me = PhotonNetwork.player;
		me.ID = room.nextId++;
		room.players.Add(me);
		if (room.master == null) room.master = me;
		PhotonNetwork.room = room;
		PhotonNetwork.connectionStateDetailed = PeerState.Joined;
		roomMarker = new GameObject("PhotonRoom");
	}

	internal static void LeaveRoom() {
		Room room = PhotonNetwork.room;
		if (room == null) return;
		RemovePlayer(room, PhotonNetwork.player);
		PhotonNetwork.room = null;
		PhotonNetwork.player.ID = -1;
		if (roomMarker != null) UnityEngine.Object.Destroy(roomMarker);
		roomMarker = null;
	}

	// When the master leaves, the remaining player with the lowest ID takes over; an empty room closes.
	static void RemovePlayer(Room r, PhotonPlayer p) {
		r.players.Remove(p);
		if (r.players.Count == 0) rooms.Remove(r);
		else if (r.master == p) r.master = r.players.OrderBy(x => x.ID).First();
	}
}
