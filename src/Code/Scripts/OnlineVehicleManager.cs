using UnityEngine;
using System;

public class OnlineVehicleManager : MonoBehaviour {
	
	public static OnlineVehicleManager Instance; // Reference to script
	
	// The online vehicles, in garage order (ControlScript.GetVehicleName)
	private string[] vehicleNames = new string[] { "RWD Car", "Bike", "MonoBike", "Limo", "Mini", "Monster Truck", "Tank", "3 Wheeler", "Racer", "Muscle Car", "Sports Car" };
	
	// Acceleration + Top Speed + Handling of each vehicle, as the garage shows them; the price rises with it
	private int[] vehicleStats = new int[] { 14, 22, 13, 12, 16, 11, 13, 13, 27, 16, 20 };
	
	// Cost of the next tuning level, by current level (1 to 5; 6 is the top)
	private int[] tuningCosts = new int[] { 0, 50, 100, 150, 250, 400 };
	
	private int paintCost = 100; // Cost of BasicPaint
	
	// Use this for initialization
	void Start () {
	
		Instance = this; // Set reference to variables
	
	}
	
	string Key(string vehicleName, string keyName) // PlayerPrefs key for a vehicle, e.g. MonsterTruckTopSpeed
	{
		return vehicleName.Replace(" ", "") + keyName;
	}
	
	public bool isUnlocked(string vehicleName)
	{
		return vehicleName == "RWD Car" || PlayerPrefs.GetString(Key(vehicleName, "Unlocked")) == "true"; // Everyone owns the RWD Car
	}
	
	public int GetPrice(string vehicleName)
	{
		int stats = vehicleStats[Array.IndexOf(vehicleNames, vehicleName)];
		return vehicleName == "RWD Car" ? 0 : (stats - 10) * 50 + 100;
	}
	
	public void BuyVehicle(string vehicleName) // ControlScript has checked the balance
	{
		CurrencyManager.Instance.Withdraw(GetPrice(vehicleName));
		PlayerPrefs.SetString(Key(vehicleName, "Unlocked"), "true");
	}
	
	public void UnlockAll() // Store's unlock all
	{
		foreach (string vehicleName in vehicleNames)
		{
			PlayerPrefs.SetString(Key(vehicleName, "Unlocked"), "true");
		}
	}
	
	public int GetUpgradeLevel(string vehicleName, string upgradeName)
	{
		if (PlayerPrefs.HasKey(Key(vehicleName, upgradeName)))
		{
			return PlayerPrefs.GetInt(Key(vehicleName, upgradeName));
		}
		return upgradeName == "BasicPaint" ? 0 : 1; // Paint is bought once, tuning starts at level 1
	}
	
	public int GetUpgradeCost(string vehicleName, string upgradeName) // Cost of the next level
	{
		if (upgradeName == "BasicPaint")
		{
			return paintCost;
		}
		return tuningCosts[GetUpgradeLevel(vehicleName, upgradeName)];
	}
	
	public void ApplyUpgrade(string vehicleName, string upgradeName)
	{
		bool paint = upgradeName == "BasicPaint";
		int level = GetUpgradeLevel(vehicleName, upgradeName);
		
		if (level >= (paint ? 1 : 6)) // Already at the top
		{
			return;
		}
		
		if (CurrencyManager.Instance.CheckBalance() >= GetUpgradeCost(vehicleName, upgradeName))
		{
			CurrencyManager.Instance.Withdraw(GetUpgradeCost(vehicleName, upgradeName));
			PlayerPrefs.SetInt(Key(vehicleName, upgradeName), level + 1);
			
			if (paint)
			{
				ControlScript.Instance.RefreshAppearancePage();
				ControlScript.Instance.RefreshColourButton();
			}
			else
			{
				ControlScript.Instance.RefreshTuningPage();
			}
		}
		else
		{
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find(paint ? "AppearancePopup" : "TuningPopup").transform.Find("NotEnoughCreditsLabel").gameObject.SetActive(true);
		}
	}
	
	public string GetColour(string vehicleName)
	{
		if (PlayerPrefs.HasKey(Key(vehicleName, "Colour")))
		{
			return PlayerPrefs.GetString(Key(vehicleName, "Colour"));
		}
		return "White";
	}
	
	public void SetColour(string vehicleName, string colour)
	{
		PlayerPrefs.SetString(Key(vehicleName, "Colour"), colour);
	}
}
