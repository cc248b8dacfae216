using UnityEngine;
using System;

	
/// <summary>
/// The player's balance is kept in PlayerPrefs under "PlayerCurrency". Unibiller's "Credits"
/// balance is always overwritten to match it, never the other way round, except after a credit
/// purchase.
/// </summary>
public class CurrencyManager:MonoBehaviour {

        public static CurrencyManager Instance;       // Reference to script

        public bool UnibillerInit;                    // Has Unibiller been init & connected?



        /// <summary>
        /// Indexed by LoginChain - 1. Chain 1 pays 10 and chain 7 pays 500.
        /// </summary>
        private int[] LoginBonuses = new int[] { 10, 25, 50, 75, 125, 250, 500 };   // Array of bonuses for each login in a row (days 1 to 7)

     
		// Use this for initialization
	    void Start () {
	
		     // Instance is only set in Start, so callers that run earlier see null.
		     Instance = this;             // Set reference to variables

              // First Time Opening?

	         if(!PlayerPrefs.HasKey("PlayerCurrency")){   // Does the player have prior currency?

		         // Create player currency
	             PlayerPrefs.SetInt("PlayerCurrency", 0);

	         }

              // Setup login bonus system
	         if(!PlayerPrefs.HasKey("LastLogin")){    // If the user has never logged in before (checking last login key)

		         // Two days back means the first DailyLogin matches neither today nor yesterday,
		         // so the chain starts at 1. Dates are compared as DateTime.ToString text.
		         PlayerPrefs.SetString("LastLogin", DateTime.Today.Subtract(TimeSpan.FromDays(2)).ToString());   // Set initial last login to the day before yesterday (A NULL VALUE WOULD CAUSE ERRORS)
	             PlayerPrefs.SetInt("LoginChain", 0);  // 0 days in chain

	         }

              // Check for unlocks
	         if(!PlayerPrefs.HasKey("UnlockedAll")){  // Has the player never unlocked something? (checking unlock all key)

		         // Create Key and false
	             PlayerPrefs.SetString("UnlockedAll", "false");

	         }


              // ---------- Setup Unibiller --------------

               // Set Callback Stuff
	         Unibiller.onBillerReady += onBillerReady;
	         Unibiller.onPurchaseComplete += onPurchaseComplete;
             Unibiller.onPurchaseFailed += onPurchaseFailed;
             Unibiller.onTransactionsRestored += onTransactionsRestored;

               // Init Unibiller without custom item definitions (We aren't using consumeables with them right now)
             Unibiller.Initialise();


	
	     }
			
        // Unibiller Response Callbacks
	    void onBillerReady(UnibillState state) {   // After Unibiller has finished pinging for IAPs

	
	         // SUCCESS_WITH_ERRORS also counts as ready.
	         if(state == UnibillState.SUCCESS){   // If unibiller succesfully pinged "stores" for IAPs

		        UnibillerInit = true;
		
	         }else if(state == UnibillState.SUCCESS_WITH_ERRORS){   // If Ibilling on android requires additional permissions to function
			
		        UnibillerInit = true;
		
	         }else{   // If failed
			
		        UnibillerInit= false;
		
	         }
		
		
	         // The local balance wins. Unibiller is emptied and then credited with it, so a
	         // reinstall shows the stored amount once.
	         if(UnibillerInit){    // If Unibiller can properly function

		         // Check for missing credit balance (If uninstalled, unibiller doesn't know how much they have)
		         if(Unibiller.GetCurrencyBalance("Credits") != CheckBalance())  // If Unibiller's balance and the player's balance are different
		         {

			         Unibiller.DebitBalance("Credits", Unibiller.GetCurrencyBalance("Credits"));   // Reset Unibiller to 0 (to avoid True amount displaying multiple times and being incorrect)

			         Unibiller.CreditBalance("Credits", CheckBalance());  // Give Unibiller the true value from the player's device

		         }
	         }
		
	     }

        void onPurchaseComplete(PurchasableItem itemBought){ // After a Succesful purchase

             // Credit Transactions need to add the credits

	         if(itemBought.PurchaseType == PurchaseType.Consumable){    // Did the player buy Credits? (Only type of consumable)

		         // Adjust Credits (store store, grab purchase, zero out store, apply purchase)
		         int TempBalance = Convert.ToInt32(Unibiller.GetCurrencyBalance("Credits"));
	
		         // TempBalance must be read first, because Withdraw also resets Unibiller to the
		         // new local 0. Example: local 100, buy 500, Unibiller reads 600; the local
		         // balance goes to 0 and then to 600.
		         Withdraw(CheckBalance());
		         Deposit(TempBalance);
		
	             // Update Credits  UI 
                UpdateCurrency();


	         } else if(itemBought.Id == "com.fog.unlockall" + ControlScript.Instance.IAPVersion){  // The player bought the unlockall?

                 // Unlock everything
                 UnlockAll();
                 // Gray out button
	             ControlScript.Instance.RefreshIAPStore();

             }
		
		
	     }

        void onPurchaseFailed(PurchasableItem itemBought){
			
	         // Display Error Label
	             GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("ErrorLabel").gameObject.SetActive(true);
	             Debug.Log("Purchase of: " + itemBought.name + " failed.");
			
	     }

        void onTransactionsRestored(bool isTrue){
			
	         UILabel restoreTitle = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("RestorePopup").transform.Find("Title").GetComponent<UILabel>();
	         UILabel restoreMessage = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("RestorePopup").transform.Find("Message").GetComponent<UILabel>();
			
		
	         // If the restore succeeds but finds no unlock-all purchase, neither branch runs and
	         // the popup shows its labels' previous text.
	         if(isTrue && Unibiller.GetPurchaseCount("com.fog.unlockall" + ControlScript.Instance.IAPVersion) > 0){   // If something really was restored

	             restoreTitle.text = "Success!";
	             restoreMessage.text = "All previously purchased content has been unlocked.";

		         // Unlock Everything
		         UnlockAll();

			
	         }else if(!isTrue){   // If nothing got restored

		         restoreTitle.text = "Failed";
		         restoreMessage.text = "No purchases to restore. (Credit purchases cannot be restored)";

	         }
		
	     
			
	     GameObject.FindGameObjectWithTag("NGUI").transform.Find("Settings").transform.Find("RestorePopup").gameObject.SetActive(true);
	     }


        // Actual Helper Functions

	    public void RestoreTransactions()
		{
			  if(UnibillerInit){  // If Unibiller is ready

	             // Begin restore transactions
			      Unibiller.restoreTransactions();
			  }
		}

        /// <summary>
        /// For example, IAPName "unlockall" looks up "com.fog.unlockall" followed by IAPVersion.
        /// </summary>
        public string GetIAPCost(string IAPName) // Get IAP Cost (With Currency Char)
		{   // Example: IAPName would be : unlockall5
			
		    return Unibiller.GetPurchasableItemById("com.fog." + IAPName + ControlScript.Instance.IAPVersion).localizedPriceString;
			
		}
		
		
	    public void BuyIAP(string purchaseName) // Initiate an IAP purchase
		{
			  Unibiller.initiatePurchase( "com.fog." + purchaseName + ControlScript.Instance.IAPVersion , string.Empty);
			
		} 	
	
		public bool UnlockedAll() // Check quickly if the player has bought the unlock all
		{
		 	// Any stored value other than exactly "true" counts as not unlocked.
		 	if(PlayerPrefs.GetString("UnlockedAll") == "true"){

			     return true;
		     }
		
             return false;
		}

        private void UnlockAll() // Unlock Everything
        { // Grays out IAP, Updates Armors, Color Schemes, and Camo, Saves Unlock

            OnlineVehicleManager.Instance.UnlockAll();
            PlayerPrefs.SetString("UnlockedAll", "true");

        }

	
	     // Credit System
	
	     public int CheckBalance() // Get the player's current balance
	     {
	
		     return PlayerPrefs.GetInt("PlayerCurrency"); 
	
	     }
	
	     /// <summary>
	     /// An amount above the balance is ignored without error, but the labels still refresh.
	     /// </summary>
	     public void Withdraw(int amount) // Withdraw a sum of currency
	     {
		
		     if(amount <= PlayerPrefs.GetInt("PlayerCurrency")){
			  PlayerPrefs.SetInt("PlayerCurrency", PlayerPrefs.GetInt("PlayerCurrency") - amount);
			
			  // Credit unibiller if needed
			  if(UnibillerInit)
	          {

				   // Update Unibiller to match currency
			       Unibiller.DebitBalance("Credits", Unibiller.GetCurrencyBalance("Credits"));
                   Unibiller.CreditBalance("Credits", CheckBalance());

	          }

		     }

		     UpdateCurrency();  // Update UI, All of them, they should all be displaying the same amount
			
				
	     }
	
	     public void Deposit(int amount)  // Deposit a sum of currency
	     {
		
		     // Unibiller is reset to the local total rather than credited by the amount, so both
		     // end up equal.
		     PlayerPrefs.SetInt("PlayerCurrency", PlayerPrefs.GetInt("PlayerCurrency") + amount);
		
		     // Credit unibiller if needed
			  if(UnibillerInit)
	          {

				   // Update Unibiller to match currency
			       Unibiller.DebitBalance("Credits", Unibiller.GetCurrencyBalance("Credits"));
                   Unibiller.CreditBalance("Credits", CheckBalance());

	          }
		
		     UpdateCurrency();    // Update UI, All of them, they should all be displaying the same amount
		
	     }


	     public void UpdateCurrency() // Update all currency UI values
	     {
		
		     // Every path must exist under the NGUI object or the lookup fails. Transform.Find
		     // also finds inactive children.
		     UILabel GarageCurrency = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("Title").transform.Find("CreditsLabel").GetComponent<UILabel>();
		     UILabel ResultsCurrency = GameObject.FindGameObjectWithTag("NGUI").transform.Find("Results").transform.Find("CreditsTotal").GetComponent<UILabel>();
		     UILabel LobbyCurrency = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("CreditsLabel").GetComponent<UILabel>();
		     UILabel TuningCurrency = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("TuningPopup").transform.Find("CreditsLabel").GetComponent<UILabel>();
		     UILabel PaintCurrency = GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("AppearancePopup").transform.Find("CreditsLabel").GetComponent<UILabel>();
		     UILabel IAPCurrency = GameObject.FindGameObjectWithTag("NGUI").transform.Find("IAPStore").transform.Find("CreditsLabel").GetComponent<UILabel>();
		
		     GarageCurrency.text = "Credits: " + CheckBalance();
		     ResultsCurrency.text = "Credits: " + CheckBalance();
             LobbyCurrency.text = "Credits: " + CheckBalance();
             TuningCurrency.text = "Credits:\n" + CheckBalance();
             PaintCurrency.text = "Credits:\n" + CheckBalance();
		     IAPCurrency.text = "Credits:\n" + CheckBalance();
		
	     }
	
		
	     // LOGIN INCENTIVE
	     public void DailyLogin() // Check for Daily Login
	     {	 
	  
		     // The stored date matches only today's text, so the bonus is paid at most once per
		     // calendar day.
		     if(PlayerPrefs.GetString("LastLogin") == DateTime.Today.ToString()){   // If the player already logged in today

                 // Exit Function
		         return;
		     }
		
		
		     // Grab Popup Info
		     UILabel PopupMessage = GameObject.FindGameObjectWithTag("NGUI").transform.Find("DailyLoginPopup").transform.Find("Message").GetComponent<UILabel>();
		     UILabel PopupDisplayDays = GameObject.FindGameObjectWithTag("NGUI").transform.Find("DailyLoginPopup").transform.Find("DaysInRow").GetComponent<UILabel>();
		     UILabel PopupNextBonus = GameObject.FindGameObjectWithTag("NGUI").transform.Find("DailyLoginPopup").transform.Find("NextBonus").GetComponent<UILabel>();
			
		
		     // Set new login-chain values
		     if(PlayerPrefs.GetString("LastLogin") != DateTime.Today.Subtract(TimeSpan.FromDays(1)).ToString()){    // If the last time the user logged in wasn't yesterday (chain broken)

		         // Reset chain, start over
		         PlayerPrefs.SetInt("LoginChain", 1);

		     }else{  // Otherwise
			
		         // Increase chain
		         PlayerPrefs.SetInt("LoginChain", PlayerPrefs.GetInt("LoginChain") + 1);
		
             }
		
		     // Reset the player's last login
		     PlayerPrefs.SetString("LastLogin", DateTime.Today.ToString());
		

		     // Give Bonus
		     Deposit(LoginBonuses[PlayerPrefs.GetInt("LoginChain") - 1]);
		     PopupMessage.text = "You have received " + LoginBonuses[PlayerPrefs.GetInt("LoginChain") - 1] + " credits for logging in today. Check back every day for bigger and better bonuses!";  // Update Message to tell how much they received

		     // Update Displayed Login Information
		     PopupDisplayDays.text = "Days in a row: " + PlayerPrefs.GetInt("LoginChain");
		
		     // Update Next Bonus
		     if(PlayerPrefs.GetInt("LoginChain") < 7){  // New next bonus index is still within bonus array (Not 7 or above)
			
		         // The index equals the chain, which is valid only while the chain is below 7.
		         PopupNextBonus.text = "Next bonus will be " + LoginBonuses[PlayerPrefs.GetInt("LoginChain")];
			
		     }
		
		     // Reset Chain
		     if(PlayerPrefs.GetInt("LoginChain") >= 7){  // They've hit 7 or more days
			
		         // Stored as 0 after day 7, so the next consecutive day becomes chain 1 again and
		         // pays 10.
		         PlayerPrefs.SetInt("LoginChain", 0);     // Reset Chain
		         PopupNextBonus.text = "Final bonus awarded!";  // Alert about end of Login Incentive
			
		     }
		
		
		     // Display Popup
		     GameObject.FindGameObjectWithTag("NGUI").transform.Find("DailyLoginPopup").gameObject.SetActive(true);	

             // Close down Garage
             GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineLobby").transform.Find("GarageButton").transform.Find("Vehicles").gameObject.SetActive(false);
	
	     }       
	
	
}
