/*
 * Counts down a collectable crate's time and hides it once it is picked up. Update counts down
 * from 40 seconds and shows an on-screen countdown for the last 10. When time runs out, the master
 * client hides the label and asks RandomMatchmaker to remove the crate. A touch from a player
 * car's front collider moves the crate away, turns off its physics and reports the pickup.
 */
using UnityEngine;

public class BonusCrate : MonoBehaviour {
	
	private bool collected;
	
	private UILabel timerLabel;
	private float dropTimer = 40f;
	private bool showTimer = true;
	

	// Use this for initialization
	void Start () {
		
		  timerLabel = GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").GetComponent<UILabel>();

	}
	
	// Update is called once per frame
	void Update () {

		
		if(dropTimer > 0){
			
			dropTimer -= Time.deltaTime;
			
			
			// showTimer turns false on pickup, so the countdown label is not shown again
			// afterwards.
			if(dropTimer < 10 && showTimer){
				
				if(!GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.activeSelf)
				{
					GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.SetActive(true);
				}
				
         		// The n0 format rounds to a whole number, so 9.6 seconds shows as 10.
         		timerLabel.text = "Drop lost in " + dropTimer.ToString("n0");
			}
			
			
		}
		else{
			
			// Remove Crate
			if(PhotonNetwork.isMasterClient)
			{
			 	 GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.SetActive(false);
			
                 RandomMatchmaker.Instance.RemoveBonusCrate();
			}
			
		}
	
	}
	
	void OnTriggerEnter(Collider otherCollider){
		
		if(collected){
			return;
		}
		
		// If frontcollider
		if(otherCollider.name != "frontcol"){
			return;
		}
		
		// If not player
		if(otherCollider.transform.parent.transform.parent.tag != "PlayerCar"){
			return;
		}
   
		// The crate is parked out of sight and made inert rather than destroyed.
		transform.position = new Vector3(0, -200f, 0);
		rigidbody.isKinematic = true;
		rigidbody.detectCollisions = false;
		transform.Find("ParticleThing").gameObject.SetActive(false);

		collected = true;
		
		showTimer = false;
		
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.SetActive(false);
		
		RandomMatchmaker.Instance.CollectedBonusCrate();
		
		
		
	}
	
	/// <summary>
	/// Cuts the countdown to 10 seconds so the label appears on the next frame. It does nothing if
	/// the timer is already at or below 10.
	/// </summary>
	public void ReduceTimer(){
		
		if(dropTimer > 10){
		dropTimer = 10f;
		}	
	}
	
	void OnDestroy(){
		
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.SetActive(false);
	}
	
	void OnDisable(){
		
		GameObject.FindGameObjectWithTag("NGUI").transform.Find("BonusDrop").transform.Find("CountdownLabel").gameObject.SetActive(false);
	}
}
