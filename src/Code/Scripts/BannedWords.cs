/*
 * Keeps a static list of words that any code can read through BannedList. The array is only filled
 * when this component's Start runs, so a read before then finds null.
 */
using UnityEngine;

public class BannedWords : MonoBehaviour {

	
	public static string[] BannedList;
	
	// Use this for initialization
	void Start () {
	
		BannedList = new string[]
		{
			"cock", "fuck", "twat", "dick", "shit",
			"arse", "fag", "cunt", "prat", "prick",
			"nigger", "nigga", "bastard", "pussy", "penis",
			"vagina", "piss", "slut", "slag", "lesbian",
			"dyke", "dike", "gay", "homo", "slant",
			"whore", "anus", "bitch", "tits", "bollocks",
			"chink", "dildo", "retard", "bellend", "jizz",
			"kunt", "lesbo", "minge", "negro", "paki",
			"queef", "queer", "smeg", "testicle", "wank",
			"8=", "b=", "crap", "sex", "shag", "schlong"
		};

	}
}
