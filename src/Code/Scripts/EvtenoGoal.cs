using UnityEngine;

public class EvtenoGoal : MonoBehaviour {

	private bool giveReward;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(giveReward){
			// Slides at 3 units per second toward -z and stops once z is no longer above -239.75.
			if(transform.position.z > -239.750f){
	
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - (Time.deltaTime * 3));
		
			}	
		}
	}
	
	public void GiveReward(){
		
		Debug.Log ("Give Reward");
		giveReward = true;

	}
	
}
