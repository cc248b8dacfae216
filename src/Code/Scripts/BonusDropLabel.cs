/*
 * Blinks a label by raising its alpha to 1 and lowering it to 0 at one unit per second. After four
 * full blinks, about eight seconds, it deactivates the object. Setup runs on Awake, Start and
 * OnEnable, so each reactivation starts again from transparent.
 */
using UnityEngine;

public class BonusDropLabel : MonoBehaviour {
	
	private bool fading;
	
	public	UILabel textLabel;
	
	
	private int blinkCounter;
	
	// Use this for initialization
	void Start () {
	
	    Setup();
	}
	
	void Awake(){
		Setup();
	}
	
	void OnEnable(){
		Setup();
	}
	
	void Setup(){
		
		textLabel.alpha = 0f;
		fading = false;
		blinkCounter = 0;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(fading){
	  
	  
		   textLabel.alpha -= Time.deltaTime;
		   
		   if(textLabel.alpha <= 0f){
		   
		     fading = false;
		     textLabel.alpha = 0f;
		     blinkCounter++;
		   }
		   
		}
		else{
		
	        textLabel.alpha += Time.deltaTime;
	   
	   
	        if(textLabel.alpha >= 1f){
			
	            fading = true;
		        textLabel.alpha = 1f;
	   
	        }
		}
		
	    if(blinkCounter >= 4){
		     
		    gameObject.SetActive(false);
	    }
	}
}
