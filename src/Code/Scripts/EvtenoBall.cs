/*
 * When this ball touches an object named Goal, by trigger or by collision, it calls GiveReward on
 * the EvtenoGoal found by the GoalReward tag. A repeated touch calls it again.
 */
using UnityEngine;

public class EvtenoBall : MonoBehaviour {
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	void OnTriggerEnter(Collider trigger)
	{
		if(trigger.gameObject.name == "Goal"){
			
			GameObject.FindGameObjectWithTag("GoalReward").GetComponent<EvtenoGoal>().GiveReward();
		}
	}
	
	void OnCollisionEnter(Collision thecollision){
		
			if(thecollision.gameObject.name == "Goal"){
			
			GameObject.FindGameObjectWithTag("GoalReward").GetComponent<EvtenoGoal>().GiveReward();
			
			}
		}
	
}
