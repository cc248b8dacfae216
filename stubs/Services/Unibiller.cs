// Stand-in for Unibill (Unibiller, UnibillState, PurchasableItem, PurchaseType; the billing SDK is not available
// here): a store catalogue, a virtual-currency ledger and purchase counts. The store answers every purchase as
// unpaid and restores nothing that was not bought; only CompletePurchase, which tests alone call, completes one.
using System;
using System.Collections.Generic;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public enum PurchaseType { Consumable, NonConsumable }

public class PurchasableItem {
	public string Id, name, localizedPriceString;
	public PurchaseType PurchaseType;
	public int credits;   // what a credits pack pays into the "Credits" ledger
}

public static class Unibiller {
	public static Action<UnibillState> onBillerReady;
	public static Action<PurchasableItem> onPurchaseComplete, onPurchaseFailed;
	public static Action<bool> onTransactionsRestored;

	// The store's products: "com.fog." + product + IAPVersion ("", "free" or "paid").
	static readonly string[][] catalogue = {
		new[] { "unlockall", "Unlock Everything", "$1.99", "0" },
		new[] { "500credits", "500 Credits", "$0.99", "500" },
		new[] { "2000credits", "2000 Credits", "$2.99", "2000" },
		new[] { "5000credits", "5000 Credits", "$4.99", "5000" } };
	static Dictionary<string, decimal> balances;
	static Dictionary<string, int> purchases;
	static Dictionary<string, decimal> Balances { get { return balances ?? (balances = new Dictionary<string, decimal>()); } }
	static Dictionary<string, int> Purchases { get { return purchases ?? (purchases = new Dictionary<string, int>()); } }

	public static void Initialise() { if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS); }

	public static PurchasableItem GetPurchasableItemById(string id) {
		foreach (string[] p in catalogue)
			foreach (string version in new[] { "", "free", "paid" })
				if (id == "com.fog." + p[0] + version) {
					int credits = int.Parse(p[3]);
					return new PurchasableItem { Id = id, name = p[1], localizedPriceString = p[2], credits = credits,
						PurchaseType = credits > 0 ? PurchaseType.Consumable : PurchaseType.NonConsumable };
				}
		return null;
	}

	public static decimal GetCurrencyBalance(string currency) { decimal b; Balances.TryGetValue(currency, out b); return b; }
	public static void CreditBalance(string currency, decimal amount) { Balances[currency] = GetCurrencyBalance(currency) + amount; }
	public static bool DebitBalance(string currency, decimal amount) {
		if (amount > GetCurrencyBalance(currency)) return false;
		Balances[currency] = GetCurrencyBalance(currency) - amount;
		return true;
	}

	public static int GetPurchaseCount(string id) { int n; Purchases.TryGetValue(id, out n); return n; }

	// The store declines: no payment is ever taken here.
	public static void initiatePurchase(string id, string developerPayload) {
		if (onPurchaseFailed != null) onPurchaseFailed(GetPurchasableItemById(id));
	}

	// Succeeds only when a non-consumable was bought before (consumables cannot be restored).
	public static void restoreTransactions() {
		bool found = false;
		foreach (KeyValuePair<string, int> p in Purchases)
			if (p.Value > 0 && GetPurchasableItemById(p.Key).PurchaseType == PurchaseType.NonConsumable) found = true;
		if (onTransactionsRestored != null) onTransactionsRestored(found);
	}

	// Test-only: the store completes a paid purchase (a credits pack pays into the ledger first).
	public static void CompletePurchase(string id) {
		PurchasableItem item = GetPurchasableItemById(id);
		if (item == null) throw new ArgumentException("not in the catalogue: " + id);
		if (item.PurchaseType == PurchaseType.Consumable) CreditBalance("Credits", item.credits);
		Purchases[id] = GetPurchaseCount(id) + 1;
		if (onPurchaseComplete != null) onPurchaseComplete(item);
	}
}
