using UnityEngine;

public class EvtenoBullet : MonoBehaviour {
	
	public float colliderTimer; // Timer to activate Collider
	public float colliderTimerMax = 0.00001f; // When collider is activated
	
	public float lifeTimer; // Timer for auto destroy bullet
	public float lifeTimerMax = 2f; // Time for auto destroy bullet
	
	public Vector3 oldPosition; // Keep Old Position
	
	public GameObject explosion; // Bullet Collision/Timer Explosion
	
	// Use this for initialization
	void Start () {
	
		collider.enabled = true; // Enable my collider
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// The position before this frame's move becomes the centre of the explosion force.
		oldPosition = transform.position; // Keep old position
		
		transform.Translate(Vector3.forward * (Time.deltaTime * 90f)); // Move forward 90 units a second (1.5 a frame at 60 fps)
		
		
		// Lives 2 seconds, about 180 units from Update's movement alone.
		if(lifeTimer < lifeTimerMax){
		
			lifeTimer += Time.deltaTime; // Add Time
			
		}
		else{
		
			Destroy(gameObject); // Destroy since timer is over
		}
	
	}
	
	void OnTriggerEnter(Collider otherCollider){
		
		
		// Hits on these tags pass through with no explosion.
		if(otherCollider.transform.tag == "Tank" || otherCollider.transform.tag == "MainCamera" || otherCollider.transform.tag == "PlayerCar"){ // If collided with another tank
			
			return; // Do nothing
			
		}
		
		
		if(otherCollider.rigidbody){ // If collided with an obstacle, add an explosion force.
			// Impulse of 6000 from oldPosition with radius 2. Bodies whose centre is over 2 units
			// away get no push.
			otherCollider.transform.rigidbody.AddExplosionForce(6000f, oldPosition, 2f, 0, ForceMode.Impulse);
		}
		
		Instantiate(explosion, transform.position, transform.rotation);
		Destroy(gameObject);
		
	}
	
	void FixedUpdate () {
	
	// Inside FixedUpdate, deltaTime is the fixed step, so at 0.02 this adds 1.52 units per step,
	// about 76 units per second on top of Update.
	transform.Translate(Vector3.forward * (Time.deltaTime + 1.5f));
		
	}
}
