/*
 * Feeds player buttons and axes each frame into the Logic target's CarControl; Escape instead
 * drops the camera follow and the car or network session, then loads vehicle selection.
 */
using UnityEngine;

public class UserControl : MonoBehaviour {
	
	private Logic logic;
	private CarControl carControl; 	
	public UIJoystick joyLeft;
	public UIJoystick joyRight;
	private CarSound carSound;
	private void Start () {
		logic = GetComponent<Logic> ();
		carControl = logic.target.GetComponent<CarControl> ();
		carSound = logic.target.GetComponent<CarSound> ();
		// Off, so CarControl leaves input to this Update.
		carControl.readUserInput = false;	
	}
	private void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Camera.main.GetComponent<CamSmoothFollow> ().enabled = false;
			Camera.main.GetComponent<CamFixTo> ().enabled = false;
			// Only offline does Shared hold the car; online the player leaves the game, as Logic.OnMenu does.
			if (Shared.instance.playerCar != null){
				DestroyObject(Shared.instance.playerCar.gameObject);
				Shared.instance.playerCar = null;
			} else
				PhotonNetwork.Disconnect();
			Application.LoadLevel ("VehicleSel");
			// Skips input for the car just destroyed.
			return;
		}
		// Checking isPlaying stops a held button from restarting the horn each frame.
		if (CFInput.GetButton ("Action") && !carSound.HornSound.isPlaying)
			carSound.HornSound.Play ();
		if (CFInput.GetButton ("Brake"))
			carControl.handbrakeInput = 1;
		else
			carControl.handbrakeInput = 0;
		carControl.motorInput = CFInput.GetAxis ("Vertical");
  		carControl.steerInput = CFInput.GetAxis ("Horizontal");
	
  
	}
}
