// Stand-in for Photon PUN's small types (the Photon Unity Networking SDK is not available here):
// PhotonPlayer, rooms, options, codes and the Photon Hashtable, written from what the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon {
	// Answers null for a missing key, as Photon's Hashtable does.
	public class Hashtable : Dictionary<object, object> {
		public new object this[object key] {
			get { object v; return TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}
	}
}

public class PhotonPlayer {
	public int ID;
	public string name = string.Empty;
	public readonly bool isLocal;
	public readonly ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

	public PhotonPlayer(bool isLocal, int id, string name) { this.isLocal = isLocal; ID = id; this.name = name; }

	// Merges; a null value removes the key.
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable props) {
		// In this stub the merge changes only this object; in PUN the properties also go to the
		// server and the other clients, and OnPhotonPlayerPropertiesChanged is called.
		foreach (var kv in props) {
			if (kv.Value == null) customProperties.Remove(kv.Key); else customProperties[kv.Key] = kv.Value;
		}
	}

	public override string ToString() { return "#" + ID + " '" + name + "'"; }
}

public static class ScoreExtensions {
	public static void SetScore(this PhotonPlayer player, int score) {
		var h = new ExitGames.Client.Photon.Hashtable();
		h["score"] = score;
		player.SetCustomProperties(h);
	}

	public static int GetScore(this PhotonPlayer player) {
		object v = player.customProperties["score"];
		return v == null ? 0 : Convert.ToInt32(v, System.Globalization.CultureInfo.InvariantCulture);
	}
}

public class RoomInfo {
	public string name;
	public int maxPlayers;
	public bool visible = true;
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	public int playerCount { get { return players.Count; } }
	internal bool full { get { return maxPlayers > 0 && players.Count >= maxPlayers; } }
}

public class Room : RoomInfo {
	internal PhotonPlayer master;
	internal int nextId = 1;
	internal Room(string name, int maxPlayers) { this.name = name; this.maxPlayers = maxPlayers; }
}

public class RoomOptions {
	public int maxPlayers;
}

public class TypedLobby {
	public static readonly TypedLobby Default = new TypedLobby();
}

public static class ErrorCode {
	public const int GameFull = 32765;
	public const int GameIdAlreadyExists = 32766;
	public const int NoRandomMatchFound = 32760;
	public const int GameDoesNotExist = 32758;
}

public enum PeerState { PeerCreated, Connecting, JoinedLobby, Joining, Joined, Disconnected }

public enum CloudRegionCode { eu, none }

public enum PhotonTargets { All, MasterClient, AllBuffered }

public sealed class RPC : Attribute {
}
