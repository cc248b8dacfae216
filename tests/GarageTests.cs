using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The online garage, tuning and paint, the store and credits, with the economy rules they rest on.
public class GarageTests : GameTest
{
	const string G = "OnlineGarage/", Tuning = "OnlineGarage/TuningPopup/UpgradeList/Scroll View/", Paint = "OnlineGarage/AppearancePopup/UpgradeList/Scroll View/BasicPaint/", Store = "IAPStore/StoreList/Scroll View/";

	// Logged in (10 credits of daily bonus), the bonus and updates popups closed, in the garage.
	void Garage()
	{
		Login("Bob");
		Run("send Controller CloseDailyBonusPopup", "send NGUI/UpdatesPopup ClosePopup", "send Controller OnlineGarage");
	}

	static int Credits { get { return PlayerPrefs.GetInt("PlayerCurrency"); } }

	/// <summary>
	/// Completes the store purchase directly, as the store would after a successful payment; the
	/// product id is built from the pack name.
	/// </summary>
	static void Bought(string product) { Unibiller.CompletePurchase("com.fog." + product + "free"); }

	// The only car there is: the one at the garage.
	static GameObject GarageCar() { return Object.FindObjectsOfType<VehicleParent>().Single().gameObject; }

	static bool Enabled(string path) { return UI(path).GetComponent<UIButton>().isEnabled; }

	[Fact]
	public void Garage_BrowseBuyAndBack()
	{
		Garage();
		Assert.False(Shown("OnlineLobby"));
		Assert.Equal("RWD Car", Label(G + "VehicleName/Label"));
		Assert.Equal("Acceleration: 4", Label(G + "VehicleStats/Scroll View/Acceleration"));
		Assert.Equal("Top Speed: 5", Label(G + "VehicleStats/Scroll View/TopSpeed"));
		Assert.Equal("Handling: 5", Label(G + "VehicleStats/Scroll View/Handling"));
		Assert.False(Shown(G + "ColourChange"));
		Assert.False(Shown(G + "PadlockBG"));
		Assert.True(GameHost.Find("Garage").activeSelf);
		Assert.Equal("RWDCar(Clone)", GarageCar().name);

		Run("send Controller OnlineGarageRight");
		Assert.Equal("Bike", Label(G + "VehicleName/Label"));
		Assert.Equal("Acceleration: 7", Label(G + "VehicleStats/Scroll View/Acceleration"));
		Assert.True(Shown(G + "PadlockBG"));
		Assert.True(Shown(G + "UpgradesLocked"));
		// 700 against the 10 credits of the daily bonus gives the 690 asked for below.
		Assert.Equal("Buy:\n700", Label(G + "PadlockBG/BuyLabel"));
		// Browsing to a locked vehicle does not save it as the selection; only owned vehicles are
		// saved.
		Assert.Equal(0, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Run("send Controller BuyVehicle");
		Assert.Equal("Can't afford!", Label(G + "PurchasePopup/Title"));
		Assert.Equal("Sorry, you need 690 more to unlock the Bike", Label(G + "PurchasePopup/Message"));
		Assert.Equal(10, Credits);
		Run("send Controller ClosePurchasePopup");
		Assert.False(Shown(G + "PurchasePopup"));

		Bought("2000credits");
		Run("send Controller BuyVehicle");
		Assert.Equal("Purchased!", Label(G + "PurchasePopup/Title"));
		Assert.Equal("Congratulations!\nYou now own the Bike", Label(G + "PurchasePopup/Message"));
		// 10 + 2000 from the pack - 700 for the Bike.
		Assert.Equal(1310, Credits);
		Assert.Equal(2, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Assert.False(Shown(G + "UpgradesLocked") || Shown(G + "PadlockBG"));
		Run("send Controller ClosePurchasePopup", "send Controller OnlineGarageLeft");
		Assert.Equal("RWD Car", Label(G + "VehicleName/Label"));
		// The saved selection follows browsing once a vehicle is owned: RWD Car is 0 and the Bike
		// is 2.
		Assert.Equal(0, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Run("send Controller OnlineGarageRight");
		Assert.False(Shown(G + "PadlockBG"));
		Assert.Equal(2, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Run("send Controller OnlineGarageBack");
		Assert.False(Shown("OnlineGarage"));
		Assert.True(Shown("OnlineLobby"));
		Assert.Equal("Bike", Label("OnlineLobby/GarageButton/VehicleName"));
		Assert.False(GameHost.Find("Garage").activeSelf);
	}

	[Fact]
	public void OnlineGarageBack_WhenConnectionDropped_ShowsConnectionLost()
	{
		Garage();
		PhotonNetwork.Disconnect();
		Run("send Controller OnlineGarageBack");
		Assert.False(Shown("OnlineLobby"));
		Assert.True(Shown("ErrorPopup"));
		Assert.Equal("Error: 408", Label("ErrorPopup/ErrorCode"));
		Assert.Equal("Connection Lost.", Label("ErrorPopup/ErrorMessage"));
	}

	[Fact]
	public void TuningAndPaint_LevelsUpToTopThenColourCycle()
	{
		Garage();
		Bought("5000credits");
		Run("send Controller OpenTuningPopup");
		// Levels cost 50, 100, 150, 250 and 400, so 950 in all; only the button for the next level
		// is enabled.
		int[] costs = { 50, 100, 150, 250, 400 };
		for (int level = 1; level <= 5; level++)
		{
			Assert.Equal(costs[level - 1] + " Credits", Label(Tuning + "TopSpeed/Cost"));
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }.Select(n => n == level), new[] { 1, 2, 3, 4, 5 }.Select(n => Enabled(Tuning + "TopSpeed/BuyButton" + n)));
			Run("send Controller BuyUpgrade TopSpeed");
			Assert.Equal(level + 1, PlayerPrefs.GetInt("RWDCarTopSpeed"));
		}
		// 10 from the bonus plus the 5000 pack, less 950.
		Assert.Equal(5010 - 950, Credits);
		Assert.True(Shown(Tuning + "TopSpeed/Purchased"));
		Assert.False(Shown(Tuning + "TopSpeed/Cost"));
		Assert.Equal("50 Credits", Label(Tuning + "Brakes/Cost"));
		// At the top level a further purchase changes neither the level nor the credits.
		Run("send Controller BuyUpgrade TopSpeed");
		Assert.Equal(6, PlayerPrefs.GetInt("RWDCarTopSpeed"));
		Assert.Equal(4060, Credits);
		Run("send Controller CloseTuningPopup", "send Controller OpenAppearancePopup");
		Assert.True(Shown(Paint + "BuyButton"));
		Run("send Controller BuyUpgrade BasicPaint");
		// Basic paint costs 100.
		Assert.Equal(3960, Credits);
		Assert.True(Shown(Paint + "Purchased"));
		Assert.False(Shown(Paint + "BuyButton"));
		Run("send Controller CloseAppearancePopup");
		Assert.True(Shown(G + "ColourChange"));
		string[] colours = { "Black", "Blue", "Cyan", "Gray", "Green", "Magenta", "Red", "Yellow", "White" };
		Color[] paints = { Color.black, Color.blue, Color.cyan, Color.gray, Color.green, Color.magenta, Color.red, Color.yellow, Color.white };
		// Each press moves to the next colour, Black first, so the ninth press gives White.
		for (int i = 0; i < colours.Length; i++)
		{
			Run("send Controller VehicleSelectColour");
			Assert.Equal(colours[i], PlayerPrefs.GetString("RWDCarColour"));
			Assert.Equal(paints[i], GarageCar().transform.Find("Renderer").renderer.material.color);
		}
	}

	[Fact]
	public void Upgrades_NotEnoughCreditsAndLockedVehicle()
	{
		Garage();
		Run("send Controller OpenTuningPopup", "send Controller BuyUpgrade Handling");
		Assert.True(Shown(G + "TuningPopup/NotEnoughCreditsLabel"));
		Assert.Equal(10, Credits);
		Assert.False(PlayerPrefs.HasKey("RWDCarHandling"));
		Run("send Controller CloseTuningPopup", "send Controller OpenAppearancePopup", "send Controller BuyUpgrade BasicPaint");
		Assert.True(Shown(G + "AppearancePopup/NotEnoughCreditsLabel"));
		Assert.False(Shown(G + "ColourChange"));
		// With the locked Bike shown, neither popup opens, so no shown button can send BuyUpgrade.
		Run("send Controller CloseAppearancePopup", "send Controller OnlineGarageRight", "send Controller OpenTuningPopup", "send Controller OpenAppearancePopup");
		Assert.False(Shown(G + "TuningPopup"));
		Assert.False(Shown(G + "AppearancePopup"));
		Assert.Equal("no shown button sends BuyUpgrade\n", Run("send Controller BuyUpgrade TopSpeed"));
	}

	[Fact]
	public void Colour_IsKeptPerVehicle()
	{
		string[] buyPaint = { "send Controller OpenAppearancePopup", "send Controller BuyUpgrade BasicPaint", "send Controller CloseAppearancePopup" };
		Garage();
		Run("send Controller OnlineGarageRight");
		Bought("2000credits");
		Run("send Controller BuyVehicle", "send Controller ClosePurchasePopup", "send Controller OnlineGarageLeft");
		// The colour button is hidden until paint is bought, so the host refuses the press.
		Assert.Equal("no shown button sends VehicleSelectColour\n", Run("send Controller VehicleSelectColour"));
		Assert.False(PlayerPrefs.HasKey("RWDCarColour"));
		Run(buyPaint);
		Run("send Controller VehicleSelectColour");
		Assert.Equal("Black", PlayerPrefs.GetString("RWDCarColour"));
		Run("send Controller OnlineGarageRight");
		// The Bike has no colour saved yet and shows white.
		Assert.Equal(Color.white, GarageCar().transform.Find("Renderer").renderer.material.color);
		Run(buyPaint);
		// The Bike's cycle starts at Black, so two presses give Blue, while the RWD Car keeps its
		// own Black.
		Run("send Controller VehicleSelectColour", "send Controller VehicleSelectColour", "send Controller OnlineGarageLeft");
		Assert.Equal("Blue", PlayerPrefs.GetString("BikeColour"));
		Assert.Equal(Color.black, GarageCar().transform.Find("Renderer").renderer.material.color);
	}

	[Fact]
	public void Store_PricesFailedPurchaseCompletedPackAndVideo()
	{
		Garage();
		Run("send Controller OpenTuningPopup", "send Controller OpenIAPStore");
		Assert.True(Shown("IAPStore"));
		Assert.False(Shown(G + "TuningPopup"));
		Assert.Equal("$1.99", Label(Store + "unlockall/Cost"));
		Assert.False(Shown(Store + "unlockall/Purchased"));
		Assert.Equal("$0.99", Label(Store + "500credits/Cost"));
		Assert.Equal("$2.99", Label(Store + "2000credits/Cost"));
		Assert.Equal("$4.99", Label(Store + "5000credits/Cost"));
		// Buying through the store fails here; only a completed purchase pays, and the failure is
		// logged once.
		Run("send Controller BuyIAP 500credits");
		Assert.True(Shown("IAPStore/ErrorLabel"));
		Assert.Single(Log.Split('\n'), l => l.Contains("Purchase of: 500 Credits failed."));
		Assert.Equal(10, Credits);
		Bought("500credits");
		Assert.Equal(510, Credits);
		Assert.Equal("Credits:\n510", Label("IAPStore/CreditsLabel"));
		// A finished video pays 15, so 510 becomes 525, and it hides the earlier error label.
		Run("send Controller ShowVideoAd");
		Assert.False(Shown("IAPStore/ErrorLabel"));
		Assert.True(Shown("IAPStore/VideoSuccessLabel"));
		Assert.Equal(525, Credits);
		// Escape closes the store and returns to the popup it was opened from; a second escape
		// below leaves the garage.
		Run("key escape");
		Assert.False(Shown("IAPStore"));
		Assert.True(Shown(G + "TuningPopup"));
		Run("send Controller OpenAppearancePopup", "send Controller OpenIAPStore", "send Controller CloseIAPStore");
		Assert.True(Shown(G + "AppearancePopup"));
		Run("key escape");
		Assert.False(Shown("OnlineGarage"));
		Assert.True(Shown("OnlineLobby"));
	}

	[Theory]
	[InlineData(ShowResult.Skipped, "Video skipped!")]
	[InlineData(ShowResult.Failed, "Video failed")]
	public void Video_NotFinished_PaysNothing(ShowResult result, string text)
	{
		Garage();
		Run("send Controller OpenIAPStore");
		// Only a finished video pays; a skipped or failed one shows its own message.
		Advertisement.nextResult = result;
		Run("send Controller ShowVideoAd");
		Assert.True(Shown("IAPStore/VideoErrorLabel"));
		Assert.Equal(text, Label("IAPStore/VideoErrorLabel"));
		Assert.False(Shown("IAPStore/VideoSuccessLabel"));
		Assert.Equal(10, Credits);
	}

	[Fact]
	public void UnlockAll_CompletedPurchaseUnlocksEveryVehicle()
	{
		Garage();
		Run("send Controller OpenIAPStore");
		Bought("unlockall");
		Assert.Equal("true", PlayerPrefs.GetString("UnlockedAll"));
		Assert.True(Shown(Store + "unlockall/Purchased"));
		Assert.False(Shown(Store + "unlockall/Cost"));
		Assert.False(Enabled(Store + "unlockall/BuyButton"));
		Run("send Controller CloseIAPStore");
		// After unlock-all, ten steps right reach the Sports Car with no padlock on the way. Its
		// saved index 17 shows that indices are not consecutive.
		for (int i = 0; i < 10; i++)
		{
			Run("send Controller OnlineGarageRight");
			Assert.False(Shown(G + "PadlockBG"));
		}
		Assert.Equal("Sports Car", Label(G + "VehicleName/Label"));
		Assert.Equal(17, PlayerPrefs.GetInt("MultiPlayerVehicle"));
		Assert.Equal(10, Credits);
	}

	/// <summary>
	/// Checks that the saved credits, the Unibiller balance and every label showing credits agree.
	/// </summary>
	static void CreditsEverywhere(int n)
	{
		Assert.Equal(n, Credits);
		Assert.Equal(n, (int)Unibiller.GetCurrencyBalance("Credits"));
		foreach (string path in new[] { "OnlineGarage/Title/CreditsLabel", "Results/CreditsTotal", "OnlineLobby/CreditsLabel" })
		{
			Assert.Equal("Credits: " + n, Label(path));
		}
		foreach (string path in new[] { "OnlineGarage/TuningPopup/CreditsLabel", "OnlineGarage/AppearancePopup/CreditsLabel", "IAPStore/CreditsLabel" })
		{
			Assert.Equal("Credits:\n" + n, Label(path));
		}
	}

	[Fact]
	public void Credits_DepositAndWithdrawKeepLedgerAndLabels()
	{
		Garage();
		CreditsEverywhere(10);
		Run("send Controller OpenIAPStore", "send Controller ShowVideoAd", "send Controller ShowVideoAd", "send Controller ShowVideoAd");
		// Three videos at 15 each: 10 + 45.
		CreditsEverywhere(55);
		Run("send Controller CloseIAPStore", "send Controller OpenTuningPopup", "send Controller BuyUpgrade Brakes");
		// Brakes level 1 costs 50: 55 - 50.
		CreditsEverywhere(5);
		// Withdrawing more than the balance is refused and leaves the balance and labels at 5.
		CurrencyManager.Instance.Withdraw(6);
		CreditsEverywhere(5);
	}

	// The host sends what a button can: no credits, unlocks or purchases that the game keeps behind the store.
	[Fact]
	public void Send_RefusesWhatNoButtonSends()
	{
		Garage();
		// The host only calls a method that some button sends with the same argument, so the
		// ledger and unlock methods, BuyVehicle with a vehicle name and the video callback are
		// refused.
		Assert.Equal("no button sends UnlockAll\nno button sends Deposit\nno button sends Withdraw\nno button sends BuyVehicle\nno button sends videoCallback\n",
			Run("send CurrencyManager UnlockAll", "send CurrencyManager Deposit 5000", "send CurrencyManager Withdraw -1000", "send Controller BuyVehicle Sports Car", "send Controller videoCallback Finished"));
		// A button for BuyVehicle exists, but the padlock is hidden for an owned car, hence "no
		// shown button".
		Assert.Equal("no shown button sends BuyVehicle\n", Run("send Controller BuyVehicle"));
		Assert.Equal(10, Credits);
		Assert.Equal("false", PlayerPrefs.GetString("UnlockedAll"));
		Assert.DoesNotContain("Failed to call function", Log);
	}
}
