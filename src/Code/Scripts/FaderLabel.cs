/*
 * Shows a label fully opaque for four seconds, fades it out over about one second, then
 * deactivates the object. OnEnable resets the timer and alpha, so each reactivation repeats the
 * cycle.
 */
using UnityEngine;

public class FaderLabel : MonoBehaviour {
	
	public UILabel faderText;
	
	private float faderTimer = 4f;
	// Use this for initialization
	void Start () {
		
		faderTimer = 4f;
		faderText.alpha = 1f;
		
	}
	
	void OnEnable(){
		
		faderTimer = 4f;
		faderText.alpha = 1f;
		
		
	}
	
	
	// Update is called once per frame
	void Update () {
	
		if(faderTimer > 0){
			
			faderTimer -= Time.deltaTime;
			
			
		}else if(faderText.alpha > 0){
			
			faderText.alpha -= Time.deltaTime;
			
			
		}else{
			
			gameObject.SetActive(false);
			
		}
		
	}
	
}
