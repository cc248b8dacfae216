/*
 * Each test begins at the main menu that GameTest reaches and steers the menus with send, key and
 * wait commands. It checks the outcome in labels, shown objects, PlayerPrefs and tags. Some tests
 * call host.Start again, to watch the preloader or to stand for a fresh install after a purchase.
 * The links test also captures standard output, where the host writes each opened address and
 * analytics event.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Start, settings, statistics, FAQ, links and notifications, with the menu rules they rest on.
public class MenuTests : GameTest
{
	[Fact]
	public void Start_PreloaderThenMainMenuWithDefaults()
	{
		// Restarting the host shows the preloader: "Loading Textures" at 1.05 seconds, "Final
		// Loading" at 5.05, and the main menu by 6.05.
		host.Start();
		host.Wait(1.05f);
		Assert.Equal("Loading Textures", Label("Loading/LoadingText"));
		host.Wait(4f);
		Assert.Equal("Final Loading", Label("Loading/LoadingText"));
		host.Wait(1f);
		Assert.Equal("Highscore:\n0", Label("MainMenu/Highscore"));
		foreach (string shown in new[] { "MainMenu/TitleFree", "MainMenu/StartButtonFree", "MainMenu/MoreGamesButton" })
		{
			Assert.True(Shown(shown), shown);
		}
		Assert.False(Shown("MainMenu/Title"));
		Assert.False(Shown("MainMenu/StartButton"));
		// The default of -1 would expose any key left unset. All five keys hold real defaults,
		// with graphics at level 2, shown as High.
		Assert.Equal("Highscore=0,GraphicsLevel=2,AudioLevel=0,PremiumPopup=0,PlayerCurrency=0", string.Join(",",
			new[] { "Highscore", "GraphicsLevel", "AudioLevel", "PremiumPopup", "PlayerCurrency" }.Select(k => k + "=" + PlayerPrefs.GetInt(k, -1))));
		Assert.True(CurrencyManager.Instance.UnibillerInit);
		Assert.Contains("crap", BannedWords.BannedList);
	}

	[Fact]
	public void Settings_TogglesRestoreAndEscape()
	{
		Run("send Controller Settings");
		Assert.False(Shown("MainMenu"));
		Assert.Equal("Graphics Quality: High", Label("Settings/GraphicsButton/Label"));
		Assert.Equal("Sound Effects:\nOff", Label("Settings/SoundButton/Label"));
		Assert.Equal("Notifications:\nOff", Label("Settings/NotificationsButton/Label"));
		// GraphicsToggle switches between High at level 2 and Low at level 0, so two presses
		// return to High.
		Run("send Controller GraphicsToggle");
		Assert.Equal("Graphics Quality: Low", Label("Settings/GraphicsButton/Label"));
		Run("send Controller GraphicsToggle");
		Assert.Equal("Graphics Quality: High", Label("Settings/GraphicsButton/Label"));
		// Sound and notifications each flip between Off and On. The notification choice is saved
		// in PlayerPrefs and also sent as a tag.
		Run("send Controller SoundToggle", "send Controller NotificationsToggle");
		Assert.Equal("Sound Effects:\nOn", Label("Settings/SoundButton/Label"));
		Assert.Equal(1, PlayerPrefs.GetInt("AudioLevel"));
		Assert.Equal("Notifications:\nOn", Label("Settings/NotificationsButton/Label"));
		Assert.Equal("Enabled", PlayerPrefs.GetString("Notifications"));
		Assert.Equal("Enabled", GameThrive.Tags["Notifications"]);
		Run("send Controller SoundToggle", "send Controller NotificationsToggle");
		Assert.Equal("Sound Effects:\nOff", Label("Settings/SoundButton/Label"));
		Assert.Equal(0, PlayerPrefs.GetInt("AudioLevel"));
		Assert.Equal("Disabled", GameThrive.Tags["Notifications"]);

		Run("send CurrencyManager RestoreTransactions");
		Assert.True(Shown("Settings/RestorePopup"));
		Assert.Equal("Failed", Label("Settings/RestorePopup/Title"));
		Assert.Equal("No purchases to restore. (Credit purchases cannot be restored)", Label("Settings/RestorePopup/Message"));
		// Escape closes only the restore popup. The escape after that leaves settings for the main
		// menu.
		Run("key escape");
		Assert.False(Shown("Settings/RestorePopup"));
		Assert.True(Shown("Settings"));
		Run("send CurrencyManager RestoreTransactions", "send Controller CloseRestorePopup");
		Assert.False(Shown("Settings/RestorePopup"));
		Run("key escape", "wait 0.1");
		Assert.False(Shown("Settings"));
		Assert.True(Shown("MainMenu"));
	}

	[Theory]
	[InlineData(0, "MainMenu", 2)]
	[InlineData(1, "ApplyChanges", 0)]
	public void SettingsBack_ReloadsWithApplyChangesOnlyWhenGraphicsChanged(int toggles, string shown, int level)
	{
		// The instance is kept to tell whether the scene was reloaded.
		ControlScript before = ControlScript.Instance;
		Run("send Controller Settings");
		for (int i = 0; i < toggles; i++)
		{
			Run("send Controller GraphicsToggle");
		}
		GameHost.Find("Controller").SendMessage("SettingsBack");
		Assert.False(Shown("Settings"));
		// With no graphics change the main menu returns in place. After one toggle the
		// ApplyChanges screen shows, and 0.1 seconds later the scene has reloaded at quality level
		// 0 with RealSky on.
		Assert.True(Shown(shown));
		Assert.Equal(level, PlayerPrefs.GetInt("GraphicsLevel"));
		Run("wait 0.1");
		Assert.Equal(toggles == 0, before == ControlScript.Instance);
		Assert.True(Shown("MainMenu"));
		Assert.Equal(level, QualitySettings.GetQualityLevel());
		Assert.Equal(level == 0, GameHost.Find("RealSky").activeSelf);
	}

	[Fact]
	public void Restore_AfterUnlockAllPurchase_SucceedsAndUnlocksOnANewInstall()
	{
		// Completing the unlock-all purchase and restarting leaves a purchase on record while
		// UnlockedAll is still false, so the restore has something to find.
		Unibiller.CompletePurchase("com.fog.unlockallfree");
		host.Start();
		host.Wait(6f);
		Assert.Equal("false", PlayerPrefs.GetString("UnlockedAll"));
		Run("send Controller Settings", "send CurrencyManager RestoreTransactions");
		Assert.Equal("Success!", Label("Settings/RestorePopup/Title"));
		Assert.Equal("All previously purchased content has been unlocked.", Label("Settings/RestorePopup/Message"));
		Assert.Equal("true", PlayerPrefs.GetString("UnlockedAll"));
		Assert.Equal("true", PlayerPrefs.GetString("SportsCarUnlocked"));
	}

	[Fact]
	public void Statistics_FavouriteVehicleAndSavedCounts()
	{
		Run("send Controller ModeSelect", "send Controller Statistics");
		Run("send Controller StatisticsBack");
		foreach (string key in new[] { "BonusDropsCollected=3", "CoinWins=2", "CoinBest=41", "InfectionZombieWins=4", "InfectionSurvivorWins=5", "InfectionZombieTags=6" })
		{
			PlayerPrefs.SetInt(key.Split('=')[0], int.Parse(key.Split('=')[1]));
		}
		// One game played with the second vehicle, the bike, counts 1 under Bike, which makes it
		// the favourite.
		Run("send Controller MapSelect", "send Controller VehicleSelect", "send Controller VehicleSelectRight", "send Controller StartGame", "wait 0.5", "send Controller BacktoMenu", "wait 0.2");
		Assert.Equal(1, PlayerPrefs.GetInt("Bike"));
		Run("send Controller ModeSelect", "send Controller Statistics");
		Assert.False(Shown("ModeSelect"));
		Assert.Equal("Favourite Vehicle:\nBike", Label("Stats/StatsLabel1"));
		Assert.Equal("Air Drops Collected:\n3", Label("Stats/BonusDropsLabel"));
		string list = "Stats/StatsList/Scroll View/";
		Assert.Equal("1st Place Wins:\n2", Label(list + "CoinWins"));
		Assert.Equal("Best Coin Score:\n41", Label(list + "CoinBest"));
		Assert.Equal("Wins as Zombie:\n4", Label(list + "ZombieWins"));
		Assert.Equal("Wins as Survivor:\n5", Label(list + "SurvivorWins"));
		Assert.Equal("Players Tagged:\n6", Label(list + "ZombieTags"));
		Run("send Controller StatisticsBack");
		Assert.False(Shown("Stats"));
		Assert.True(Shown("ModeSelect"));
	}

	[Fact]
	public void FAQAndUpdates_PopupOverFAQClosesFirst()
	{
		Run("send Controller ModeSelect", "send Controller FAQPage");
		Assert.True(Shown("FAQ"));
		Assert.False(Shown("ModeSelect"));
		Run("send Controller OpenUpdatesPopup");
		Assert.True(Shown("UpdatesPopup"));
		Assert.Equal(RandomMatchmaker.Instance.versionNumber, PlayerPrefs.GetString("UpdatesPopup"));
		Run("send NGUI/UpdatesPopup ClosePopup");
		Assert.False(Shown("UpdatesPopup"));
		// Escape over the FAQ closes only the updates popup and leaves the FAQ page shown.
		Run("send Controller OpenUpdatesPopup", "key escape");
		Assert.False(Shown("UpdatesPopup"));
		Assert.True(Shown("FAQ"));
		Run("send Controller FAQBack");
		Assert.False(Shown("FAQ"));
		Assert.True(Shown("ModeSelect"));
	}

	[Theory]
	[InlineData("Statistics", "Stats")]
	public void Escape_ClosesPageThenModeSelectThenQuits(string message, string page)
	{
		// Each escape closes one level: the statistics page, the login popup, then ModeSelect.
		// Only the escape on the main menu requests quitting.
		Run("send Controller ModeSelect", "send Controller " + message, "key escape");
		Assert.False(Shown(page));
		Assert.True(Shown("ModeSelect"));
		Run("send Photon ModeSelectMultiPlayerOnline", "key escape");
		Assert.False(Shown("ModeSelect/LoginPopup"));
		Assert.True(Shown("ModeSelect"));
		Run("key escape");
		Assert.True(Shown("MainMenu"));
		Assert.False(Engine.quitRequested);
		Run("key escape");
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void Links_OpenFreeLinksAndSendEvents()
	{
		TextWriter oldOut = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			// Before any banner is set, IASMainMenu opens the developer page and sends no event.
			Run("send Controller BuyPremiumVersion", "send Controller GoToStuntCarArena", "send Controller MoreGamesMainMenu", "send Controller MoreGamesGameOver", "send Controller IASMainMenu");
			// Once a banner link is set, both ad buttons open it and send an event naming the link
			// and the screen.
			Run("banner http://promo.example/ad", "send Controller IASMainMenu", "send Controller IASGameOver");
		}
		finally
		{
			Console.SetOut(oldOut);
		}
		string developer = "open https://play.google.com/store/apps/developer?id=ExampleGames\n";
		// Carriage returns are stripped, so the comparison holds whichever newline the platform
		// writes.
		Assert.Equal("open https://play.google.com/store/apps/details?id=com.examplegames.StuntSimulator\n"
			+ "open https://play.google.com/store/apps/details?id=com.examplegames.StuntCarDrivingSimulator\n"
			+ developer + "event More Games / ButtonClicked / Main Menu\n"
			+ developer + "event More Games / ButtonClicked / Game Over\n"
			+ developer
			+ "open http://promo.example/ad\nevent Internal Advertisements / AdClicked / http://promo.example/ad - Main Menu\n"
			+ "open http://promo.example/ad\nevent Internal Advertisements / AdClicked / http://promo.example/ad - Game Over\n",
			output.ToString().Replace("\r", ""));
	}

	[Fact]
	public void Notification_ShowsOnMainMenu()
	{
		Assert.False(Shown("MainMenu/UpdateNotification"));
		// The notify text appears unchanged in the main menu's update notification.
		Run("notify Version 1.3 is out: new cars!");
		Assert.True(Shown("MainMenu/UpdateNotification"));
		Assert.Equal("Version 1.3 is out: new cars!", Label("MainMenu/UpdateNotification/Label"));
	}
}
