using UnityEngine;

public class CoinPickup : Photon.MonoBehaviour {

	public enum CoinType { Gold, Silver, Bronze };	// Types of Coins

	public RandomMatchmaker coinControl;			// Game Control Script

	private bool collected;							// If Collected

	public CoinType coinType;						// Coin Type
	
	// Use this for initialization
	void Start () {
	
		// Connect to Control
		coinControl = GameObject.FindGameObjectWithTag("Photon").GetComponent<RandomMatchmaker>();
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// A coin that falls below -50 is put back at height 150 with the same x and z.
		if(transform.position.y < -50f){
		
		transform.position = new Vector3(transform.position.x, 150f, transform.position.z);
			
		}
	
	}
	
	void OnTriggerEnter(Collider trigger) // If other object enters this collider
	{
		
		if(collected){ // If already collected
			return;
		}
		
		if(trigger.name != "frontcol")
		{
			return;
		}
		
		// Requires the collider to have both a parent and a grandparent.
		if(trigger.transform.parent.transform.parent.gameObject.tag != "PlayerCar"){  // If entering object is not player's tank
			
			return; // Exit
			
		}
		
		// Give Coins
		
		if(coinType == CoinType.Gold){
			
		    coinControl.GiveCoin("Gold"); // Give Gold

		}
		
	    if(coinType == CoinType.Silver){
			
		    coinControl.GiveCoin("Silver"); // Give Silver
			
		}
		
		if(coinType == CoinType.Bronze){
			
			coinControl.GiveCoin("Bronze");	// Give Bronze
			
		}
		
		// Destroy and signal
		
	    gameObject.GetComponent<PhotonView>().RPC("DestroyCoin", PhotonTargets.MasterClient);
		
		// Set Local Stuff
		collected = true;
		SetAllCollidersStatus(false);
		renderer.enabled = false;
		
	}
	
	public void SetAllCollidersStatus(bool active) { // Enable or Disable All Colliders
		var cols = GetComponents<Collider> ();
		foreach (var col in cols) {
			col.enabled = active;
		}
	}
	
	
	/// <summary>
	/// Touching anything not tagged Coin turns the coin into a trigger and removes its rigidbody,
	/// so it stays where it landed.
	/// </summary>
	void OnCollisionEnter(Collision thecollision){ // If coin collides with a wall
		
			if(thecollision.gameObject.tag != "Coin")
			{
		
			collider.isTrigger = true;
			Destroy(rigidbody);
		
			}	
		}
	
	
	 [RPC]
	 void DestroyCoin(){ // RPC Call
		 
		 // Non-master clients ignore this call. The replacement has the same type as the coin
		 // destroyed.
		 if(PhotonNetwork.isMasterClient){ // If Master Client, Destroy and Replace Coin (Only Particular Coin)
		    PhotonNetwork.Destroy(gameObject);
		    
			if(coinType == CoinType.Gold){
				
		 		RandomMatchmaker.Instance.ReplaceCoin("Gold");
                		
			}
			
	 	    if(coinType == CoinType.Silver){
				
		 		RandomMatchmaker.Instance.ReplaceCoin("Silver");
                				
			}
			
			if(coinType == CoinType.Bronze){
				
				RandomMatchmaker.Instance.ReplaceCoin("Bronze");
				
			}
		 	 
	     }
	 	
	 }
	
	
}
