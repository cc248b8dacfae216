using UnityEngine;

public class TargetArrow : MonoBehaviour {
	
	public static TargetArrow Instance; // Reference to script (set when the arrow first shows)
	
	public GameObject targetObject; // Closest survivor, set by RandomMatchmaker
	
	public float height = 3f; // Height above the player's car
	
	void Awake () {
	
		Instance = this;
	
	}
	
	// Follow the player's car and point at the target
	void LateUpdate () {
	
		GameObject playerCar = GameObject.FindGameObjectWithTag("PlayerCar");
		
		if (targetObject && playerCar)
		{
			transform.position = playerCar.transform.position + Vector3.up * height;
			Vector3 direction = targetObject.transform.position - transform.position;
			direction.y = 0f;
			
			if (direction.sqrMagnitude > 0f)
			{
				transform.rotation = Quaternion.LookRotation(direction);
			}
		}
	
	}
}
