/*
 * Every test starts from level 1 as GameTest leaves it, with prefs empty and statics reset. Where
 * a case needs it, the test seeds PlayerPrefs or opens server rooms first. It then drives the game
 * with host commands: send names an object and a message, wait advances game time, and room, join,
 * rpc, ping, hold and leave act for the server side. Results are read back from UI labels and
 * visibility, PlayerPrefs and PhotonNetwork state. Login, LoginAgain and InRoom chain commands, so
 * a test calling them already stands in the lobby or a room.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Connecting, logging in, the daily bonus, the lobby's rooms and the start of a session in a room.
public class LobbyTests : GameTest
{
	// A player whose last login was daysAgo days ago, with that many days in the chain.
	static void LastLogin(int daysAgo, int chain)
	{
		// The date is written with DateTime.ToString in the current culture. That is the same form
		// DailyBonus_FirstLoginPays10 expects the game to store after a login; daysAgo 1 gives
		// yesterday at midnight.
		PlayerPrefs.SetString("LastLogin", DateTime.Today.Subtract(TimeSpan.FromDays(daysAgo)).ToString());
		PlayerPrefs.SetInt("LoginChain", chain);
	}

	// Back from the lobby to the mode page and through the login popup again (the saved name).
	void LoginAgain()
	{
		// The popup is passed without typing a name, so the name saved by the earlier login is
		// used.
		Run("send Controller OnlineModeBack", "send Photon ModeSelectMultiPlayerOnline", "send Photon LoginButton");
	}

	static string[] Games()
	{
		// Each entry joins the room name label and the player count label with a space. Sorting
		// keeps the comparison independent of the order the buttons are found in.
		return GameObject.FindGameObjectsWithTag("JoinGameButton").Select(b => b.transform.Find("GameName").GetComponent<UILabel>().text + " " + b.transform.Find("PlayerCount").GetComponent<UILabel>().text).OrderBy(s => s).ToArray();
	}

	static string Error()
	{
		// The ErrorCode label already reads "Error: <code>", so the result looks like "Error: 408
		// Connection timed out."
		return Label("ErrorPopup/ErrorCode") + " " + Label("ErrorPopup/ErrorMessage");
	}

	static GameObject PlayerCar()
	{
		return GameObject.FindGameObjectWithTag("PlayerCar");
	}

	// Logged in as Bob, bonus closed, in a new room of his own.
	void InRoom()
	{
		Login("Bob");
		// The half-second wait lets the room be created and the multiplayer scene come up before
		// the caller goes on.
		Run("send Controller CloseDailyBonusPopup", "send Photon NewGame", "wait 0.5");
	}

	[Fact]
	public void ConnectAndLogIn_OpensLobby()
	{
		Run("send Controller ModeSelect", "wait 0.5");
		Assert.Equal("connected: eu", Label("ModeSelect/ServerStatus/Label"));
		Assert.True(UI("ModeSelect/MultiPlayerOnlineButton").GetComponent<UIButton>().isEnabled);
		Run("send Photon ModeSelectMultiPlayerOnline");
		Assert.True(Shown("ModeSelect/LoginPopup"));
		// While the login popup is open, the single-player button's collider is off, so it cannot
		// be pressed behind the popup.
		Assert.False(UI("ModeSelect/SinglePlayerButton").collider.enabled);
		Run("send Controller LoginBack");
		Assert.False(Shown("ModeSelect/LoginPopup"));
		Assert.True(UI("ModeSelect/SinglePlayerButton").collider.enabled);
		Login("Bob");
		Assert.False(Shown("ModeSelect"));
		Assert.True(Shown("OnlineLobby"));
		Assert.Equal("Logged in as:\nBob", Label("OnlineLobby/PlayerName/Label"));
		Assert.Equal("Version " + RandomMatchmaker.Instance.versionNumber, Label("OnlineLobby/Title/VersionLabel"));
		// The 10 credits are the first daily bonus, paid on this very login.
		Assert.Equal("Credits: 10", Label("OnlineLobby/CreditsLabel"));
		Assert.Equal("RWD Car", Label("OnlineLobby/GarageButton/VehicleName"));
		Assert.Equal("Bob", PlayerPrefs.GetString("Username"));
	}

	[Theory]
	[InlineData(null, "Guest")]
	[InlineData("Zed", "Zed")]
	public void Login_EmptyName_UsesSavedName(string saved, string expected)
	{
		if (saved != null)
		{
			PlayerPrefs.SetString("Username", saved);
		}
		// Nothing is typed. With no saved Username the name falls back to Guest and is saved;
		// otherwise the saved name is reused.
		Login("");
		Assert.Equal("Logged in as:\n" + expected, Label("OnlineLobby/PlayerName/Label"));
		Assert.Equal(expected, PlayerPrefs.GetString("Username"));
	}

	[Fact]
	public void Login_BannedName_ShowsLoginError()
	{
		Login("BigDick99");
		// The banned name is refused: the error takes the popup's place, the lobby stays closed
		// and the saved name stays Guest.
		Assert.True(Shown("ModeSelect/LoginError"));
		Assert.False(Shown("ModeSelect/LoginPopup"));
		Assert.False(Shown("OnlineLobby"));
		Assert.Equal("Guest", PlayerPrefs.GetString("Username"));
		// While the login error is up, the online button does not reopen the popup; LoginBack must
		// close the error first.
		Run("send Photon ModeSelectMultiPlayerOnline");
		Assert.False(Shown("ModeSelect/LoginPopup"));
		Run("send Controller LoginBack");
		Assert.False(Shown("ModeSelect/LoginError"));
		Run("send Photon ModeSelectMultiPlayerOnline");
		Assert.True(Shown("ModeSelect/LoginPopup"));
	}

	[Fact]
	public void DailyBonus_FirstLoginPays10_ThenUpdatesPopupOncePerVersion()
	{
		Login("Bob");
		Assert.True(Shown("DailyLoginPopup"));
		Assert.Equal("You have received 10 credits for logging in today. Check back every day for bigger and better bonuses!", Label("DailyLoginPopup/Message"));
		Assert.Equal("Days in a row: 1", Label("DailyLoginPopup/DaysInRow"));
		Assert.Equal("Next bonus will be 25", Label("DailyLoginPopup/NextBonus"));
		Assert.Equal(10, PlayerPrefs.GetInt("PlayerCurrency"));
		Assert.Equal(DateTime.Today.ToString(), PlayerPrefs.GetString("LastLogin"));
		Assert.False(Shown("OnlineLobby/GarageButton/Vehicles"));
		Run("send Controller CloseDailyBonusPopup");
		Assert.False(Shown("DailyLoginPopup"));
		Assert.True(Shown("OnlineLobby/GarageButton/Vehicles"));
		Assert.True(Shown("UpdatesPopup"));
		// The updates popup records the current version in PlayerPrefs. That is why it stays
		// closed after the next day's bonus at the end of this test.
		Assert.Equal(RandomMatchmaker.Instance.versionNumber, PlayerPrefs.GetString("UpdatesPopup"));
		Run("send NGUI/UpdatesPopup ClosePopup");
		// A last login one day ago with a chain of 1 makes the next login the second day in a row.
		LastLogin(1, 1);
		LoginAgain();
		Assert.Equal("Days in a row: 2", Label("DailyLoginPopup/DaysInRow"));
		Run("send Controller CloseDailyBonusPopup");
		Assert.False(Shown("UpdatesPopup"));
	}

	// Day after day: 10, 25, 50, 75, 125, 250, 500 ("Final bonus awarded!"), then the chain starts again at 10.
	[Fact]
	public void DailyBonus_ChainGrowsForSevenDays_ThenRestarts()
	{
		// bonus[d - 1] is paid on day d of the chain, and bonus[chain] is the one announced as
		// next. The eighth entry is the restart at 10.
		int[] bonus = { 10, 25, 50, 75, 125, 250, 500, 10 };
		Login("Bob");
		// Day 1 paid 10. Days 2 to 8 add 25 + 50 + 75 + 125 + 250 + 500 + 10, so the total ends at
		// 1045.
		int total = 10;
		for (int day = 2; day <= 8; day++)
		{
			// Each pass moves the last login back one day and keeps the stored chain, so the login
			// counts as the next day in a row.
			LastLogin(1, PlayerPrefs.GetInt("LoginChain"));
			LoginAgain();
			// After day 7 the game stores a chain of 0, so day 8 starts over at 1 and pays 10
			// again.
			int chain = day == 8 ? 1 : day;
			total += bonus[day - 1];
			Assert.Equal("You have received " + bonus[day - 1] + " credits for logging in today. Check back every day for bigger and better bonuses!", Label("DailyLoginPopup/Message"));
			Assert.Equal("Days in a row: " + chain, Label("DailyLoginPopup/DaysInRow"));
			// On day 7 the popup announces the final bonus instead of a next one. On day 3, for
			// example, it names bonus[3], which is 75.
			Assert.Equal(chain == 7 ? "Final bonus awarded!" : "Next bonus will be " + bonus[chain], Label("DailyLoginPopup/NextBonus"));
			Assert.Equal(chain == 7 ? 0 : chain, PlayerPrefs.GetInt("LoginChain"));
			Assert.Equal("Credits: " + total, Label("OnlineLobby/CreditsLabel"));
		}
		Assert.Equal(1045, PlayerPrefs.GetInt("PlayerCurrency"));
	}

	[Fact]
	public void DailyBonus_MissedDay_RestartsAtOne()
	{
		// Two days since the last login break the chain even though 5 days were stored, so only
		// the first-day 10 is paid.
		LastLogin(2, 5);
		Login("Bob");
		Assert.Equal("Days in a row: 1", Label("DailyLoginPopup/DaysInRow"));
		Assert.Equal("Next bonus will be 25", Label("DailyLoginPopup/NextBonus"));
		Assert.Equal(10, PlayerPrefs.GetInt("PlayerCurrency"));
	}

	[Fact]
	public void DailyBonus_SecondLoginSameDay_ShowsNothing()
	{
		Login("Bob");
		Run("send Controller CloseDailyBonusPopup", "send NGUI/UpdatesPopup ClosePopup");
		LoginAgain();
		Assert.True(Shown("OnlineLobby"));
		Assert.False(Shown("DailyLoginPopup"));
		// A second login on the same day leaves the chain at 1 and adds no credits.
		Assert.Equal(1, PlayerPrefs.GetInt("LoginChain"));
		Assert.Equal("Credits: 10", Label("OnlineLobby/CreditsLabel"));
	}

	[Fact]
	public void Rooms_LobbyListsOpenRooms_NewGameCreatesOwnRoom()
	{
		// The room holding six players is full and does not appear in the lobby list.
		Run("room Ann's game 2", "room Full house 6");
		Login("Bob");
		Assert.Equal(new[] { "Ann's game Players: 2/6" }, Games());
		// A room opened after login only shows once the lobby list refreshes: it is still missing
		// after 9.5 seconds and present 0.6 seconds later.
		Run("room Cid's game 1", "wait 9.5");
		Assert.Equal(new[] { "Ann's game Players: 2/6" }, Games());
		Run("wait 0.6");
		Assert.Equal(new[] { "Ann's game Players: 2/6", "Cid's game Players: 1/6" }, Games());
		Run("send Controller CloseDailyBonusPopup", "send Photon NewGame");
		Run("wait 0.1");
		Assert.False(Shown("OnlineLobby"));
		// NewGame names the room after the player's name and allows six players.
		Assert.Equal("Bob's game", PhotonNetwork.room.name);
		Assert.Equal(6, PhotonNetwork.room.maxPlayers);
		Assert.False(Shown("Loading"));
		Assert.True(Shown("InGame"));
	}

	[Fact]
	public void Lobby_BackButtons_ReturnToModeSelect()
	{
		Login("Bob");
		Run("send Controller CloseDailyBonusPopup", "send Controller OnlineModeBack");
		Assert.False(Shown("OnlineLobby"));
		Assert.True(Shown("ModeSelect"));
		Run("send Photon ModeSelectMultiPlayerOnline", "send Photon LoginButton", "send Controller OnlineLobbyBack");
		Assert.False(Shown("OnlineLobby"));
		Assert.True(Shown("ModeSelect"));
		// Leaving through the lobby's own back button also switches off the Photon object.
		Assert.False(GameHost.Find("Photon").activeSelf);
	}

	[Theory]
	[InlineData("Ann's game 2", "Ann's game", 3)]
	[InlineData("Full house 6", "Bob's game", 1)]
	public void JoinRandomGame_JoinsOpenRoom_OrCreatesOne(string room, string joined, int players)
	{
		// In the first case the room already holds two players, so joining makes three. A room of
		// six is full, so the game creates the player's own room with one player.
		Run("room " + room);
		Login("Bob");
		Run("send Controller CloseDailyBonusPopup", "send Photon JoinRandomGame");
		Run("wait 0.1");
		Assert.Equal(joined, PhotonNetwork.room.name);
		Assert.Equal(players, PhotonNetwork.playerList.Length);
		Assert.True(Shown("InGame"));
	}

	[Fact]
	public void JoinExisting_JoinsNamedRoom_OrShowsError()
	{
		Run("room Ann's game 1");
		Login("Bob");
		// Joining a name no room has fails with GameDoesNotExist and shows the error popup instead
		// of the loading screen.
		Run("send Controller CloseDailyBonusPopup", "send Photon JoinExisting Cid's game", "wait 0.1");
		Assert.True(Shown("ErrorPopup"));
		Assert.False(Shown("Loading"));
		Assert.Equal("Error: " + ErrorCode.GameDoesNotExist + " Failed to join room. Game does not exist.", Error());
		Run("send Photon CloseErrorPopup");
		Assert.False(Shown("ErrorPopup"));
		Assert.True(Shown("OnlineLobby"));
		Run("send Photon JoinExisting Ann's game", "wait 0.1");
		Assert.Equal("Ann's game", PhotonNetwork.room.name);
		// The seeded room's occupant is listed as "Player 1", followed by the joining player's
		// name.
		Assert.Equal("Players:\nPlayer 1\nBob", Label("PlayerList"));
	}

	[Fact]
	public void NewGame_TakenName_RetriesWithNumber()
	{
		Run("room Bob's game 1");
		Login("Bob");
		Run("send Controller CloseDailyBonusPopup", "send Photon NewGame", "wait 0.1");
		// The plain name is taken, so the game retries with one to four digits appended.
		Assert.Matches("^Bob's game[0-9]{1,4}$", PhotonNetwork.room.name);
		Assert.False(Shown("ErrorPopup"));
	}

	[Fact]
	public void NewGame_FiveRetriesFail_ShowsErrorPopup()
	{
		Login("Bob");
		Run("send Controller CloseDailyBonusPopup", "room Bob's game 1");
		// Together with the plain name opened above, the names with suffixes 0 to 9999 are all
		// taken, so every create attempt here fails.
		for (int i = 0; i < 10000; i++)
		{
			PhotonServer.OpenRoom("Bob's game" + i, 1);
		}
		Run("send Photon NewGame", "wait 0.2");
		Assert.Null(PhotonNetwork.room);
		Assert.True(Shown("ErrorPopup"));
		Assert.False(Shown("Loading"));
		Assert.Equal("Error: " + ErrorCode.GameIdAlreadyExists + " Failed to create room. A game with this name exists already.", Error());
		// Six failure lines in the captured error log are the first attempt plus five retries.
		Assert.Equal(6, Log.Split('\n').Count(l => l.StartsWith("Failed to create room. Error code")));
		Run("send Photon CloseErrorPopup");
		Assert.True(Shown("OnlineLobby"));
	}

	[Fact]
	public void NoAnswerIn5s_ShowsTimeout_CloseReloads()
	{
		Login("Bob");
		// "hold on" keeps the server from answering. The request is therefore still loading at 4.9
		// seconds and has timed out by 5.1.
		Run("send Controller CloseDailyBonusPopup", "hold on", "send Photon NewGame", "wait 4.9");
		Assert.True(Shown("Loading"));
		Assert.False(Shown("ErrorPopup"));
		Run("wait 0.2");
		Assert.False(Shown("Loading"));
		Assert.Equal("Error: 408 Connection timed out.", Error());
		GameObject ngui = GameObject.FindGameObjectWithTag("NGUI");
		// Closing the timeout error reloads the scene, so the NGUI object captured before it is
		// destroyed and then tests false.
		Run("send Photon CloseErrorPopup");
		Assert.False(ngui);
		Run("hold off", "wait 1");
		Assert.Null(PhotonNetwork.room);
		Assert.True(Shown("MainMenu"));
		Assert.False(GameHost.Find("Photon").activeSelf);
		Run("send Controller ModeSelect", "wait 0.2");
		Assert.Equal("connected: eu", Label("ModeSelect/ServerStatus/Label"));
	}

	[Fact]
	public void InARoom_StartsMultiplayer_WithOwnCarAndOthers()
	{
		// The bike is unlocked with a red colour. One step right in the online garage selects it,
		// so the spawned car is the red PhotonBike.
		PlayerPrefs.SetString("BikeUnlocked", "true");
		PlayerPrefs.SetString("BikeColour", "Red");
		Login("Bob");
		Run("send Controller CloseDailyBonusPopup", "send Controller OnlineGarage", "send Controller OnlineGarageRight", "send Controller OnlineGarageBack");
		Run("send Photon NewGame", "wait 0.5");
		GameObject car = PlayerCar();
		Assert.Equal("PhotonBike(Clone)", car.name);
		Assert.Equal(PhotonNetwork.player, car.GetComponent<PhotonView>().owner);
		Assert.Equal(Color.red, car.transform.Find("Renderer").renderer.material.color);
		Assert.Same(car.transform, GameHost.Car().transform);
		Assert.Equal("Ping: 50", Label("PingLabel"));
		Assert.True(Shown("FPSLabel"));
		Assert.Equal("Players:\nBob", Label("PlayerList"));
		Assert.Equal("Game Mode: FreeRoam", Label("GameModeLabel"));
		Assert.Equal("Waiting for players", Label("ModeCountdown"));
		Run("join Ann PhotonMini");
		// The colour RPC is addressed with the ID that PhotonServer.Find returns for the joined
		// player.
		Run("rpc Ann CheckColour " + PhotonServer.Find("Ann").ID + " Blue");
		Assert.Equal("Player - Ann joined", Label("PlayerUpdateLabel"));
		GameObject ann = GameObject.FindGameObjectWithTag("EnemyCar");
		Assert.Equal("PhotonMini(Clone)", ann.name);
		Assert.Equal(Color.blue, ann.transform.Find("Renderer").renderer.material.color);
		// The name tag over the other car is only filled in after about two seconds.
		Run("wait 2.1");
		Assert.Equal("Ann", ann.transform.Find("Info/Text").GetComponent<TextMesh>().text);
		Assert.Equal("Players:\nBob\nAnn", Label("PlayerList"));
		Run("leave Ann");
		Assert.Equal("Player - Ann left", Label("PlayerUpdateLabel"));
		Assert.False(ann);
		Assert.Equal("Players:\nBob", Label("PlayerList"));
	}

	[Theory]
	[InlineData(99, "white")]
	[InlineData(100, "yellow")]
	[InlineData(200, "red")]
	public void PingLabel_TurnsYellowAt100_RedAt200(int ping, string colour)
	{
		InRoom();
		// The ping label turns yellow at 100 and red at 200, so 99 stays white.
		Run("ping " + ping, "wait 0.1");
		Assert.Equal("Ping: " + ping, Label("PingLabel"));
		Assert.Equal(colour == "white" ? Color.white : colour == "yellow" ? Color.yellow : Color.red, UI("PingLabel").GetComponent<UILabel>().color);
	}

	[Fact]
	public void Prompts_EscapeQuit_Garage_BackToGarageReloadsIntoGarage()
	{
		InRoom();
		Run("key escape", "wait 0.3");
		Assert.True(Shown("MenuButtonMultiplayer/QuitPopup"));
		Assert.True(Shown("InGame"));
		// Opening the garage prompt closes the quit prompt, so only one prompt is up at a time.
		Run("send NGUI/PhotonController GaragePrompt");
		Assert.False(Shown("MenuButtonMultiplayer/QuitPopup"));
		Assert.True(Shown("GarageButtonMultiplayer/QuitPopup"));
		Run("send NGUI/PhotonController CloseGaragePrompt");
		Assert.False(Shown("GarageButtonMultiplayer/QuitPopup"));
		// BackToGarage leaves the room. After the reload the online garage opens directly, showing
		// the default vehicle.
		Run("send Controller BackToGarage", "wait 2");
		Assert.Null(PhotonNetwork.room);
		Assert.True(Shown("OnlineGarage"));
		Assert.False(Shown("MainMenu"));
		Assert.Equal("RWD Car", Label("OnlineGarage/VehicleName/Label"));
	}

	// Disconnect (the player's own) hides the multiplayer interface quietly; a dropped connection says so.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Disconnect_HidesMultiplayerUI_DroppedConnectionShowsPopup(bool dropped)
	{
		InRoom();
		if (dropped)
		{
			// Drop cuts the connection from the server side, which brings up DisconnectPopup. The
			// player's own Disconnect shows no popup.
			PhotonServer.Drop();
		}
		else
		{
			Run("send NGUI/PhotonController Disconnect");
		}
		Run("wait 0.1");
		Assert.Equal(dropped, Shown("DisconnectPopup"));
		Assert.Equal(PeerState.Disconnected, PhotonNetwork.connectionStateDetailed);
		foreach (string hidden in new[] { "InGame", "PhotonController", "PingLabel", "FPSLabel", "PlayerList", "GameModeLabel", "ModeCountdown" })
		{
			Assert.False(Shown(hidden), hidden);
		}
		Assert.False(GameObject.Find("HUD"));
	}

	[Fact]
	public void KickPlayer_ShowsKickedPopup_DisconnectedBackReturnsToMenu()
	{
		InRoom();
		Run("send NGUI/PhotonController KickPlayer", "wait 0.1");
		Assert.True(Shown("KickedPopup"));
		Assert.False(Shown("DisconnectPopup"));
		Assert.Equal(PeerState.Disconnected, PhotonNetwork.connectionStateDetailed);
		// DisconnectedBack goes to the main menu and clears the multiplayer flag.
		Run("send Controller DisconnectedBack", "wait 1");
		Assert.False(Shown("KickedPopup"));
		Assert.True(Shown("MainMenu"));
		Assert.False(ControlScript.Instance.multiPlayer);
	}
}
