/*
 * Runs online rounds end to end with this client as the room's master, stepping time and playing
 * the other clients' part through join, rpc, crash and leave commands. Countdown logs in, opens
 * the room, seeds the random source so the master's upcoming draws pick a chosen mode, map, host
 * zombie and bonus drop, then lets the others join. It returns when the 10 s countdown begins, and
 * Round waits that countdown out. The seed has to be set before the draws it targets, so
 * DropChance is called only after Round, for the cargo plane's later draws. Each test then checks
 * labels, log lines, spawned objects and PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// The online rounds. Bob creates the room, so this client is the master and runs the round logic; the other
// players are the server's entries and answer as their clients would (join with properties, rpc, leave).
public class RoundTests : GameTest
{
	const string ZombieTip = "Tip: You are the zombie!\nTag everyone else within the time limit to win.";
	const string SurvivorTip = "Tip: You are a survivor!\nAvoid all the zombies to win.";

	// Seeds the engine's Random (a System.Random in the stand-in) so that its next Random.Range(min, max) draws give
	// the wanted values: triples min, max, value (a value below min: any).
	static void Seed(params int[] t)
	{
		// Tries seeds 0, 1, 2 and so on, and keeps the first one whose draw sequence matches every
		// triple in order. Next's upper bound is exclusive, so (0, 2, 1) asks for a 1 out of {0,
		// 1}.
		for (int s = 0; ; s++)
		{
			System.Random r = new System.Random(s);
			int i = 0;
			// Next is called before the "any" test, so a wildcard triple still uses up one draw
			// and later triples stay lined up with the game's own draws.
			while (i < t.Length && (r.Next(t[i], t[i + 1]) == t[i + 2] || t[i + 2] < t[i]))
			{
				i += 3;
			}
			// The loop only gets past every triple when each of them matched. In that case the
			// engine is seeded with s, and its next Random.Range calls replay the same sequence.
			if (i >= t.Length)
			{
				UnityEngine.Random.seed = s;
				return;
			}
		}
	}

	// Bob's room; the others join ("Ann PhotonBike"), and the master's draws pick the mode, the map, the host zombie
	// (index in the player list) and the bonus drop. Returns at the start of the 10 s countdown.
	void Countdown(string mode, int map, bool bonus, int zombie, params string[] others)
	{
		Login("Bob");
		Run("wait 1", "send Photon NewGame", "wait 1");
		// Draws in order: mode from [0, 2), which must be 0 for Coins and 1 for any other mode,
		// then the map from [0, 2).
		List<int> draws = new List<int> { 0, 2, mode == "Coins" ? 0 : 1, 0, 2, map };
		if (mode == "Infection")
		{
			// The host zombie is drawn from [0, players), and the count includes Bob at index 0.
			// With Ann and Cid joining, the range is [0, 3), and zombie 1 picks Ann.
			draws.AddRange(new[] { 0, others.Length + 1, zombie });
		}
		// Bonus draw from [1, 3): 2 enables the drop and 1 leaves it off.
		draws.AddRange(new[] { 1, 3, bonus ? 2 : 1 });
		Seed(draws.ToArray());
		foreach (string other in others)
		{
			Run("join " + other);
		}
		// Gives the master time to assign roles before the other clients report them.
		Run("wait 2.1");
		for (int i = 0; mode == "Infection" && i < others.Length; i++)
		{
			// i + 1 skips Bob, who is list index 0. For example, zombie 2 with Ann and Cid sends
			// Ann as Survivor and Cid as HostZombie.
			Run("join " + others[i].Split(' ')[0] + " InfectedStatus=" + (i + 1 == zombie ? "HostZombie" : "Survivor"));
		}
	}

	void Round(string mode, int map, bool bonus, int zombie, params string[] others)
	{
		Countdown(mode, map, bonus, zombie, others);
		// 0.1 s past the countdown, so the round is live when this returns.
		Run("wait 10.1");
	}

	// Seeds the cargo plane's draws: its drop zone and heading on the block map, then the drop's chance (1–100).
	static void DropChance(int chance)
	{
		// Each of the first three triples has a value below its minimum, so the drop x in [-50,
		// 290), the drop z in [515, 875) and the heading in [0, 360) are taken as they come. Only
		// the last draw, from [1, 101), is forced to equal chance.
		Seed(-50, 290, -51, 515, 875, 0, 0, 360, -1, 1, 101, chance);
	}

	static int Count(string name)
	{
		// Counts root objects only, matched by their exact name, such as "GoldCoin(Clone)".
		return Engine.Roots().Count(r => r.name == name);
	}

	static int[] Coins()
	{
		// Order is bronze, silver, gold, matching the expected arrays in the asserts.
		return new[] { Count("BronzeCoin(Clone)"), Count("SilverCoin(Clone)"), Count("GoldCoin(Clone)") };
	}

	static GameObject CarOf(string player)
	{
		// First throws if no EnemyCar-tagged object is owned by that player.
		return GameObject.FindGameObjectsWithTag("EnemyCar").First(c => c.GetComponent<PhotonView>().owner.name == player);
	}

	static int Pref(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	[Fact]
	public void CoinMode_CountdownCoinsScoresAndResults()
	{
		Countdown("Coins", 0, false, 0, "Ann playerCar");
		Assert.Equal("New Mode: Coins", Label("ModeCountdown"));
		// The countdown starts at 10 and is still shown here, because Countdown returns at its
		// start.
		Assert.Equal("10", Label("ModeCountdown/ModeCountdownTimer"));
		Assert.Equal("Tip: Collect coins as they fall from the sky for points!\nGold coins are rare, but worth more.", Label("ModeCountdown/ModeCountdownTip"));
		Assert.False(Shown("SwitchingStage"));
		Run("wait 10.1");
		Assert.Equal("Go!", Label("GoLabel"));
		Assert.False(Shown("ModeCountdown"));
		Assert.Equal("Game Mode: Coins", Label("GameModeLabel"));
		Assert.Equal(new[] { 0, 0, 0 }, Coins());
		Run("wait 5");
		// The first drop, 5 s into the round, lands three bronze, two silver and one gold coin.
		Assert.Equal(new[] { 3, 2, 1 }, Coins());
		GameObject gold = GameHost.Find("GoldCoin(Clone)");
		Run("touch GoldCoin(Clone)", "touch SilverCoin(Clone)", "touch BronzeCoin(Clone)");
		// The three coins just touched add up to 6 points, and Ann, who touched nothing, stays at
		// 0.
		Assert.Equal("Coins - Players:\n6 - Bob\n0 - Ann", Label("PlayerList"));
		Assert.False(gold);
		Assert.Equal(new[] { 3, 2, 1 }, Coins());
		Run("wait 115");
		Assert.Equal("Game Over!", Label("GoLabel"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
		Run("wait 2");
		Assert.True(Shown("Results/GoldTrophy"));
		Assert.False(Shown("Results/SilverTrophy") || Shown("Results/BronzeTrophy") || Shown("Results/ZombiesResultLabel"));
		Assert.Equal("Won 15 Credits", Label("Results/CreditsWon"));
		Assert.Equal("You scored: 6", Label("Results/MyScore"));
		Assert.Equal("Your highscore: 6", Label("Results/Highscore"));
		Assert.Equal("Top 2 Players:\n6 - Bob\n0 - Ann", Label("Results/PlayerList"));
		// Currency 25 is the 10 every test starts with plus the 15 credits for first place.
		Assert.Equal(new[] { 1, 6, 25 }, new[] { Pref("CoinWins"), Pref("CoinBest"), Pref("PlayerCurrency") });
		Run("wait 10");
		Assert.False(Shown("Results"));
		Assert.Equal("Game Mode: FreeRoam", Label("GameModeLabel"));
		Assert.Equal("Players:\nBob\nAnn", Label("PlayerList"));
		// After the 10 s results screen, the room goes back to free roam and the master starts
		// choosing the next round.
		Assert.StartsWith("New Mode: ", Label("ModeCountdown"));	// the next round's countdown
	}

	[Theory]
	[InlineData(0, 9)]
	[InlineData(1, 5)]
	public void CoinMode_SixCoinsEveryFiveSecondsUpToTheMapsTotal(int map, int drops)
	{
		Round("Coins", map, false, 0, "Ann playerCar");
		Run("wait 55");
		// At one drop of six coins every 5 s, 55 s would allow 11 drops, but each map caps the
		// total. Map 1 stops at 5 drops, which gives 15 bronze, 10 silver and 5 gold.
		Assert.Equal(new[] { 3 * drops, 2 * drops, drops }, Coins());
		foreach (GameObject coin in GameObject.FindGameObjectsWithTag("Coin"))
		{
			Vector3 p = coin.transform.position;
			// Every coin lies inside the drop area of the map that was drawn.
			Assert.InRange(p.x, map == 0 ? -1120 : -50, map == 0 ? 700 : 290);
			Assert.InRange(p.z, map == 0 ? -620 : 515, map == 0 ? 290 : 875);
		}
	}

	// Results as the code ranks them: this client joins last with no coins; the others' clients set their scores.
	[Theory]
	[InlineData("0", 15, "GoldTrophy", "Won 15 Credits")]	// tied first but listed after the first: gold too
	[InlineData("5 0", 10, "SilverTrophy", "Won 10 Credits")]	// tied second: both get silver
	[InlineData("5 3", 5, "BronzeTrophy", "Won 5 Credits")]
	[InlineData("5 3 2", 1, null, "Won 1 Credit")]
	[InlineData("5 4 3 1", 1, null, "Won 1 Credit")]	// one credit from fourth place down, paid once
	public void CoinResults_PlacesTiesAndRewards(string others, int credits, string trophy, string won)
	{
		string[] scores = others.Split(' ');
		Login("Bob");
		// Joins someone else's room, so this client is not the master, and Player 1 ends the round
		// through RPCs.
		Run("room Ann's game " + scores.Length, "send Photon JoinExisting Ann's game", "wait 1");
		for (int i = 0; i < scores.Length; i++)
		{
			// Each remote player joins with its score set as a room player property, given as a
			// string.
			PhotonServer.Join("Player " + (i + 1), null, new Hashtable { { "score", scores[i] } });
		}
		PhotonServer.Rpc("Player 1", "SetNextGameMode", "Coins", 0);
		PhotonServer.Rpc("Player 1", "SetGameMode", "Coins");
		PhotonServer.Rpc("Player 1", "EndCurrentGame", false);
		Run("wait 2.1");
		foreach (string t in new[] { "GoldTrophy", "SilverTrophy", "BronzeTrophy" })
		{
			Assert.Equal(t == trophy, Shown("Results/" + t));
		}
		if (won != null)
		{
			Assert.Equal(won, Label("Results/CreditsWon"));
		}
		// Starting balance of 10 plus the place reward. For example, "5 3 2" puts Bob fourth and
		// pays 1 credit, leaving 11.
		Assert.Equal(10 + credits, Pref("PlayerCurrency"));
		Assert.Equal(trophy == "GoldTrophy" ? 1 : 0, Pref("CoinWins"));
		// Expected list: the others in the order given, then Bob with 0, cut to four entries. With
		// "5 4 3 1", Bob is fifth and drops off the list.
		string[] top = scores.Select((s, i) => s + " - Player " + (i + 1)).Concat(new[] { "0 - Bob" }).Take(4).ToArray();
		Assert.Equal("Top " + top.Length + " Players:\n" + string.Join("\n", top), Label("Results/PlayerList"));
	}

	[Fact]
	public void InfectionMode_HostZombieTagsEveryone()
	{
		Countdown("Infection", 0, false, 0, "Ann PhotonBike", "Cid PhotonMini");
		Assert.Equal("New Mode: Infection", Label("ModeCountdown"));
		Assert.Equal(ZombieTip, Label("ModeCountdown/ModeCountdownTip"));
		// Ann is 30 units away and Cid 80, so the nearest survivor, and the arrow's target, is
		// Ann, to the +x side.
		CarOf("Ann").transform.position = new Vector3(30f, 0f, 0f);	// where their clients drove them
		CarOf("Cid").transform.position = new Vector3(0f, 0f, -80f);
		// The extra 0.5 s takes the 3:00 classic-map timer past a whole second, so it reads 2:59.
		Run("wait 10.1", "wait 0.5");
		Assert.Equal("Time Left: 2:59", Label("GameModeTimerLabel"));
		Assert.Equal("Status - Players:\nHostZombie - Bob\nSurvivor - Ann\nSurvivor - Cid", Label("PlayerList"));
		Assert.True(TargetArrow.Instance.gameObject.activeSelf);
		Assert.Same(CarOf("Ann"), TargetArrow.Instance.targetObject);
		Assert.True(Vector3.Dot(TargetArrow.Instance.transform.forward, Vector3.right) > 0.99f);
		Run("crash PhotonBike(Clone)");
		// The argument is Ann's player number: Bob is 1, Ann 2 and Cid 3, in join order.
		Assert.Contains("Photon: RPC ZombieCrashedInto(2) sent to All", Log);
		Run("join Ann InfectedStatus=Zombie", "rpc Ann UpdateZombies Ann");	// Ann's client: tagged
		Assert.Equal("Ann\nwas tagged!", Label("TagLabel"));
		Run("wait 2.1");
		Assert.True(CarOf("Ann").transform.Find("ZombieEffect").gameObject.activeSelf);
		Assert.False(CarOf("Cid").transform.Find("ZombieEffect").gameObject.activeSelf);
		// With Ann tagged, the arrow moves to the only remaining survivor, Cid, who lies toward
		// -z.
		Assert.Same(CarOf("Cid"), TargetArrow.Instance.targetObject);
		Assert.True(Vector3.Dot(TargetArrow.Instance.transform.forward, Vector3.back) > 0.99f);
		Run("crash PhotonMini(Clone)", "join Cid InfectedStatus=Zombie", "rpc Cid UpdateZombies Cid", "wait 2.1");
		// Tagging the last survivor ends the round about 2 s later.
		Assert.Equal("Game Over!", Label("GoLabel"));
		Run("wait 2");
		Assert.Equal("Zombies\nWin!", Label("Results/ZombiesResultLabel"));
		Assert.Equal("You were host zombie:\ntop prize!", Label("Results/ZombiesResultLabel/Detail"));
		Assert.Equal("Top Zombies:\nBob\nAnn\nCid", Label("Results/PlayerList"));
		Assert.Equal("Won 15 Credits", Label("Results/CreditsWon"));
		Assert.Equal("Zombie Wins: 1", Label("Results/Highscore"));
		// A zombie win adds 15 credits to the starting 10.
		Assert.Equal(new[] { 1, 0, 25 }, new[] { Pref("InfectionZombieWins"), Pref("InfectionSurvivorWins"), Pref("PlayerCurrency") });
	}

	// Block map (2:00); Ann or Bob is the host zombie; the tagged players are caught, then the round runs out or ends.
	[Theory]
	[InlineData(0, "", "Survivors\nWin!", "You were host zombie:\nsurvivors escaped", 5, null)]
	[InlineData(1, "", "Survivors\nWin!", "You escaped:\ntop prize!", 15, "InfectionSurvivorWins")]
	[InlineData(1, "Bob Cid", "Zombies\nWin!", "You were a tagged zombie:\nbonus prize!", 10, "InfectionZombieWins")]
	[InlineData(1, "Bob", "Survivors\nWin!", "You were a tagged zombie:\nsurvivors escaped", 5, null)]
	public void InfectionResults_ByRole(int zombie, string tagged, string result, string detail, int credits, string wins)
	{
		Countdown("Infection", 1, false, zombie, "Ann PhotonBike", "Cid PhotonMini");
		Assert.Equal(zombie == 0 ? ZombieTip : SurvivorTip, Label("ModeCountdown/ModeCountdownTip"));
		Run("wait 10.1", "wait 0.5");
		// The block map's limit is 2:00, so half a second in it reads 1:59.
		Assert.Equal("Time Left: 1:59", Label("GameModeTimerLabel"));
		if (zombie == 1)
		{
			Run("crash PhotonBike(Clone)");	// a survivor's crash tags nobody
			Assert.DoesNotContain("ZombieCrashedInto", Log);
		}
		if (tagged.Contains("Bob"))
		{
			// Player 1 is Bob, so this tags this client's own car.
			Run("rpc Ann ZombieCrashedInto 1");	// Ann crashed into this player's car
			Assert.Equal("Bob\nwas tagged!", Label("TagLabel"));
			Assert.True(GameHost.Car().transform.Find("ZombieEffect").gameObject.activeSelf);
			Assert.Contains("Photon: RPC UpdateZombies(Bob) sent to All", Log);
		}
		if (tagged.Contains("Cid"))
		{
			Run("crash PhotonMini(Clone)");	// now a zombie too
			Assert.Contains("Photon: RPC ZombieCrashedInto(3) sent to All", Log);
			Run("join Cid InfectedStatus=Zombie", "rpc Cid UpdateZombies Cid");
		}
		// Once Cid is tagged, no survivor is left and the round ends early, so 4.2 s covers the
		// end and the results screen. Otherwise, 121.5 s outlasts the 2:00 limit plus the 2 s
		// before results.
		Run(tagged.Contains("Cid") ? "wait 4.2" : "wait 121.5");
		Assert.True(Shown("Results"));
		Assert.Equal(result, Label("Results/ZombiesResultLabel"));
		Assert.Equal(detail, Label("Results/ZombiesResultLabel/Detail"));
		// Rewards in the cases above: a host zombie losing gets 5, an escaped survivor 15, a
		// tagged zombie on the winning side 10, and a tagged zombie on the losing side 5.
		Assert.Equal(10 + credits, Pref("PlayerCurrency"));
		Assert.Equal(wins == "InfectionSurvivorWins" ? 1 : 0, Pref("InfectionSurvivorWins"));
		Assert.Equal(wins == "InfectionZombieWins" ? 1 : 0, Pref("InfectionZombieWins"));
	}

	[Fact]
	public void MapSwitch_MovesTheCarOntoTheBlockMap()
	{
		Countdown("Coins", 1, false, 0, "Ann playerCar");
		// Drawing map 1 while on the classic map shows the switching screen, and the old map stays
		// active until the switch happens.
		Assert.True(Shown("SwitchingStage"));
		Assert.True(ControlScript.Instance.ClassicMap.activeSelf);
		Run("wait 0.6");
		Assert.True(ControlScript.Instance.BlockMap.activeSelf);
		Assert.False(ControlScript.Instance.ClassicMap.activeSelf);
		Vector3 p = GameHost.Car().transform.position;
		// The car is moved to the block map spawn near (130, 7, 700) and then settles on its
		// wheels.
		Assert.InRange(p.x, 120f, 140f);
		Assert.InRange(p.y, 0f, 7f);	// put down at 7, then on its wheels
		Assert.InRange(p.z, 690f, 710f);
		Run("wait 1.5");
		Assert.False(Shown("SwitchingStage"));
	}

	[Fact]
	public void BonusDrop_PlaneCrateAndReward()
	{
		Round("Infection", 1, true, 1, "Ann PhotonBike");
		DropChance(80);
		// The plane spawns between 19.4 and 20 s after the round goes live.
		Run("wait 19.4");
		Assert.Equal(0, Count("CargoPlane(Clone)"));
		Run("wait 0.6");
		Assert.Equal(1, Count("CargoPlane(Clone)"));
		Assert.True(Shown("BonusDrop/DropLabel"));
		Run("wait 8.5");
		Assert.False(Shown("BonusDrop/DropLabel"));
		Run("wait 7");
		Vector3 crate = GameHost.Find("Crate(Clone)").transform.position;
		// The crate appears 80 units up, inside the drop zone drawn earlier.
		Assert.Equal(80f, crate.y);
		Assert.InRange(crate.x, -50f, 290f);
		Assert.InRange(crate.z, 515f, 875f);
		Assert.False(Shown("BonusDrop/CountdownLabel"));
		Run("wait 30");
		// The "Drop lost in" countdown appears only later, while the crate is waiting to be
		// collected.
		Assert.StartsWith("Drop lost in ", Label("BonusDrop/CountdownLabel"));
		Assert.True(Shown("BonusDrop/CountdownLabel"));
		Run("touch Crate(Clone)");
		Assert.False(Shown("BonusDrop/CountdownLabel"));
		Assert.Equal("You won 20 credits!", Label("BonusDrop/faderLabel"));
		// 30 is the starting 10 plus the 20 credits that chance 80 is worth.
		Assert.Equal(new[] { 30, 1 }, new[] { Pref("PlayerCurrency"), Pref("BonusDropsCollected") });
		Assert.Contains("Photon: RPC ReduceDropTimer() sent to All", Log);
		Run("wait 3.9");
		// The reward message stays up about 4 s after collection and is gone about 5 s after.
		Assert.True(Shown("BonusDrop/faderLabel"));
		Run("wait 1.2");
		Assert.False(Shown("BonusDrop/faderLabel"));
	}

	[Theory]
	[InlineData(50, 10)]
	[InlineData(81, 50)]
	public void BonusDrop_RewardTierByChance(int chance, int credits)
	{
		Round("Infection", 1, true, 1, "Ann PhotonBike");
		DropChance(chance);
		Run("wait 36", "touch Crate(Clone)");
		Assert.Equal("You won " + credits + " credits!", Label("BonusDrop/faderLabel"));
		Assert.Equal(10 + credits, Pref("PlayerCurrency"));
	}

	[Fact]
	public void BonusDrop_CollectedByAnother_IsMissed()
	{
		Round("Infection", 1, true, 1, "Ann PhotonBike");
		// Ann's ReduceDropTimer shortens this client's countdown instead of paying it anything.
		Run("wait 36", "rpc Ann ReduceDropTimer");	// Ann's client collected it
		Assert.True(Shown("BonusDrop/CountdownLabel"));
		Assert.False(Shown("BonusDrop/faderLabel"));
		Run("wait 10.1");
		// About 10 s later the crate is gone, the miss is reported, and the balance and collected
		// count stay unchanged.
		Assert.Equal(0, Count("Crate(Clone)"));
		Assert.Equal("You missed the drop!", Label("BonusDrop/faderLabel"));
		Assert.True(Shown("BonusDrop/faderLabel"));
		Assert.Equal(new[] { 10, 0 }, new[] { Pref("PlayerCurrency"), Pref("BonusDropsCollected") });
	}

	[Fact]
	public void PlayerLeaves_FreeRoamWithoutCoinsOrDrop()
	{
		// The bonus draw is on, so by 36 s a plane and crate exist alongside the coins.
		Round("Coins", 0, true, 0, "Ann playerCar");
		Run("wait 36");
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Coin"));
		Assert.Equal(new[] { 1, 1 }, new[] { Count("CargoPlane(Clone)"), Count("Crate(Clone)") });
		Run("leave Ann");
		// With only Bob left, the round is abandoned: coins, plane, crate and round HUD are
		// cleared, and the mode returns to free roam with no results screen.
		Assert.Equal("Player - Ann left", Label("PlayerUpdateLabel"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
		Assert.Equal(new[] { 0, 0 }, new[] { Count("CargoPlane(Clone)"), Count("Crate(Clone)") });
		Assert.False(Shown("BonusDrop") || Shown("GameModeTimerLabel"));
		Assert.Equal("Waiting for players", Label("ModeCountdown"));
		Assert.Equal("Game Mode: FreeRoam", Label("GameModeLabel"));
		Run("wait 10");
		Assert.Equal("Players:\nBob", Label("PlayerList"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
		Assert.False(Shown("Results"));
	}

	// Three players in infection; one leaves and leaves a side empty.
	[Theory]
	[InlineData(1, "Survivors\nWin!", "You escaped:\ntop prize!")]	// Ann, the only zombie, leaves
	[InlineData(0, "Zombies\nWin!", "You were host zombie:\ntop prize!")]	// Cid was tagged; Ann, the last survivor, leaves
	public void InfectionLeaver_EmptySideEndsTheRound(int zombie, string result, string detail)
	{
		// Zombie 1 makes Ann the only zombie. Zombie 0 makes Bob the host zombie and leaves Ann
		// and Cid as survivors.
		Round("Infection", 1, false, zombie, "Ann PhotonBike", "Cid PhotonMini");
		if (zombie == 0)
		{
			// Cid is tagged first, leaving Ann as the only survivor, and the round keeps going.
			Run("join Cid InfectedStatus=Zombie", "rpc Cid UpdateZombies Cid", "wait 2.1");
			Assert.False(Shown("Results"));
		}
		// Once Ann's side is empty, results follow within about 2 s.
		Run("leave Ann", "wait 2.1");
		Assert.True(Shown("Results"));
		Assert.Equal(result, Label("Results/ZombiesResultLabel"));
		Assert.Equal(detail, Label("Results/ZombiesResultLabel/Detail"));
	}
}
