/*
 * Spawns the local player's networked vehicle for the chosen vehicle id, hides its `Info` child
 * and caches two NGUI labels. Each frame, `Update` shows the ping and rebuilds the player list for
 * the mode set by `SetGameMode`. The popup methods switch NGUI objects on and off. The `shutdown`
 * flag tells `OnDisconnectedFromPhoton` whether the disconnect was requested or unexpected.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class PhotonController : MonoBehaviour {

	void Start() 
	{
		// `Instance` is only set in `Start`, so it is not valid before then.
		Instance = this;

        // Each tested id maps to a prefab name, spawned at the origin in group 0. Ids not listed
        // here spawn nothing.
        if (ControlScript.currentVehicleStatic == 0)
        {
            playerCar = PhotonNetwork.Instantiate("playerCar", 				Vector3.zero, Quaternion.identity, 0);
        }

        if (ControlScript.currentVehicleStatic == 2)
        {
            playerCar = PhotonNetwork.Instantiate("PhotonBike", 			Vector3.zero, Quaternion.identity, 0);
        }

        if (ControlScript.currentVehicleStatic == 3)
        {
            playerCar = PhotonNetwork.Instantiate("PhotonMonoBike", 		Vector3.zero, Quaternion.identity, 0);
        }

        if (ControlScript.currentVehicleStatic == 5)
        {
            playerCar = PhotonNetwork.Instantiate("PhotonLimo", 			Vector3.zero, Quaternion.identity, 0);
        }

        if (ControlScript.currentVehicleStatic == 6)
        {
            playerCar = PhotonNetwork.Instantiate("PhotonMini", 			Vector3.zero, Quaternion.identity, 0);
        }

        if (ControlScript.currentVehicleStatic == 7)
        {
            playerCar = PhotonNetwork.Instantiate("PhotonMonsterTruck", 	Vector3.zero, Quaternion.identity, 0);
        }

        if (ControlScript.currentVehicleStatic == 11)
        {
            playerCar = PhotonNetwork.Instantiate("PhotonTank", 			Vector3.zero, Quaternion.identity, 0);
        }

        if (ControlScript.currentVehicleStatic == 13)
        {
            playerCar = PhotonNetwork.Instantiate("Photon3Wheeler", 		Vector3.zero, Quaternion.identity, 0);
        }

        if (ControlScript.currentVehicleStatic == 14)
        {
            playerCar = PhotonNetwork.Instantiate("PhotonRacer", 			Vector3.zero, Quaternion.identity, 0);
        }

        if (ControlScript.currentVehicleStatic == 16)
        {
            playerCar = PhotonNetwork.Instantiate("PhotonMuscleCar", 		Vector3.zero, Quaternion.identity, 0);
        }

        if (ControlScript.currentVehicleStatic == 17)
        {
            playerCar = PhotonNetwork.Instantiate("PhotonSportsCar", 		Vector3.zero, Quaternion.identity, 0);
        }

		playerCar.tag = "PlayerCar";

        ControlScript.Instance.ApplyColour();

		// Hides the `Info` child on the local player's own car.
		playerCar.transform.Find("Info").gameObject.SetActive(false);

		// Both labels are found once here and then rewritten every frame by `Update`.
		pingText = GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("PingLabel").GetComponent<UILabel> ();
		playerText = GameObject.FindGameObjectWithTag("NGUI").transform.Find("PlayerList").GetComponent<UILabel>();
	}

	private GameObject playerCar;
	private UILabel pingText;
	private UILabel playerText;
	/// <summary>
	/// `Update` checks for exactly "FreeRoam", "Coins" or "Infection". Any other value leaves the
	/// player list text unchanged.
	/// </summary>
	private string gameMode = "FreeRoam";
	private PhotonView playerPhotonView;
	/// <summary>
	/// Set only by `Disconnect`; it marks the disconnect as requested.
	/// </summary>
	private bool shutdown;
	public static PhotonController Instance;
	public Transform hud;

	/// <summary>
	/// Closes both prompts first. The flag makes only the first call disconnect, and it stops the
	/// disconnect popup from showing.
	/// </summary>
	public void Disconnect()
	{	
		CloseQuitPrompt ();
		CloseGaragePrompt ();

		if (!shutdown)
		{
			shutdown = true;
			PhotonNetwork.Disconnect ();
		}
	}

	public void IdleWarning()
	{
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find("IdleWarning").gameObject.SetActive(true);
	}

	/// <summary>
	/// Going through `Disconnect` sets `shutdown`, so the kicked popup replaces the generic
	/// disconnect popup.
	/// </summary>
	public void KickPlayer()
	{
		Disconnect ();
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find("KickedPopup").gameObject.SetActive(true);
	}

	/// <summary>
	/// Disconnects without setting `shutdown`, so the disconnect popup appears afterwards.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			PhotonNetwork.Disconnect ();
		}
	}

	/// <summary>
	/// The quit and garage prompts exclude each other: opening one closes the other. Both are
	/// children named `QuitPopup` under different buttons.
	/// </summary>
	public void QuitPrompt()
	{
		CloseGaragePrompt ();
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("MenuButtonMultiplayer").transform.Find("QuitPopup").gameObject.SetActive(true);
	}

	public void CloseQuitPrompt()
	{
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("MenuButtonMultiplayer").transform.Find("QuitPopup").gameObject.SetActive(false);
	}

	public void GaragePrompt()
	{
		CloseQuitPrompt ();
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("GarageButtonMultiplayer").transform.Find ("QuitPopup").gameObject.SetActive (true);
	}

	public void CloseGaragePrompt()
	{
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("GarageButtonMultiplayer").transform.Find ("QuitPopup").gameObject.SetActive (false);
	}

	/// <summary>
	/// Photon's disconnect callback. It tears down the lobby, the in-game UI, the labels and the
	/// HUD, and deactivates the `PhotonController` object found under NGUI.
	/// </summary>
	void OnDisconnectedFromPhoton()
	{
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("OnlineLobby").gameObject.SetActive (false);
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("ModeSelect").gameObject.SetActive (false);
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("InGame").gameObject.SetActive (false);
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("MenuButtonMultiplayer").transform.Find("QuitPopup").gameObject.SetActive (false);

		// The popup appears only for disconnects not requested through `Disconnect`.
		if (!shutdown)
		{
			GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("DisconnectPopup").gameObject.SetActive (true);
		}
	
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("PhotonController").gameObject.SetActive (false);
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("PingLabel").gameObject.SetActive (false);
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("FPSLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("PlayerList").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("GameModeLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("GameModeTimerLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("ModeCountdown").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("Results").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("GoLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("PlayerUpdateLabel").gameObject.SetActive(false);
		GameObject.FindGameObjectWithTag ("NGUI").transform.Find ("BonusDrop").gameObject.SetActive(false);
		hud.gameObject.SetActive (false);
	}

	void Update()
	{
		pingText.text = "Ping: " + PhotonNetwork.GetPing ();

		// Ping colours: under 100 white, 100–199 yellow, 200 and above red; e.g. 150 shows yellow.
		if (PhotonNetwork.GetPing () < 100)
		{
			pingText.color = Color.white;
		}
		else if (PhotonNetwork.GetPing () < 200)
		{
			pingText.color = Color.yellow;
		}
		else
		{
			pingText.color = Color.red;
		}

		if (gameMode == "FreeRoam")
		{
			// The list is rebuilt from scratch every frame. An unnamed player appears as "Guest"
			// plus their index in `playerList`, e.g. Guest2 for the third entry.
			playerText.text = "Players:";

			for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
			{
				if (PhotonNetwork.playerList [i].name == string.Empty)
				{
					playerText.text += "\n" + "Guest" + i;
				}
				else
				{
					playerText.text += "\n" + PhotonNetwork.playerList [i].name;
				}
			}
		}

		if (gameMode == "Coins")
		{
			// Coins mode puts each player's score in front of their name.
			playerText.text = "Coins - Players:";

			for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
			{
				if (PhotonNetwork.playerList [i].name == string.Empty)
				{
					playerText.text += "\n" + PhotonNetwork.playerList[i].GetScore() + " - " + "Guest" + i;
				}
				else
				{
					playerText.text += "\n" + PhotonNetwork.playerList[i].GetScore() + " - " + PhotonNetwork.playerList [i].name;
				}
			}
		}

		if (gameMode == "Infection")
		{
			// Infection mode puts the `InfectedStatus` custom property in front of each name.
			playerText.text = "Status - Players:";

			for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
			{
				if (PhotonNetwork.playerList [i].name == string.Empty)
				{
					playerText.text += "\n" + PhotonNetwork.playerList[i].customProperties["InfectedStatus"] + " - " + "Guest" + i;
				}
				else
				{
					playerText.text += "\n" + PhotonNetwork.playerList[i].customProperties["InfectedStatus"] + " - " + PhotonNetwork.playerList [i].name;
				}
			}
		}

		// `GetKey` is true on every frame the key is held, so the prompt keeps being reopened and
		// the garage prompt kept closed.
		if (Input.GetKey ("escape"))
		{
			QuitPrompt ();
		}
	}

	/// <summary>
	/// The string must match one of the names `Update` checks exactly.
	/// </summary>
	public void SetGameMode(string newMode)
	{
		gameMode = newMode;
	}
}
