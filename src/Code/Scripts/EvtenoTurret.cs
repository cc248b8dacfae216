using UnityEngine;

public class EvtenoTurret : MonoBehaviour {
	
	public GameObject bullet; // EvtenoBullet prefab
	
	public float muzzleDistance = 2f; // How far ahead of the turret the bullet starts
	
	public void Fire () // Called by ControlScript.Fire
	{
		Instantiate(bullet, transform.position + transform.forward * muzzleDistance, transform.rotation); // The bullet flies along its own forward
	}
}
