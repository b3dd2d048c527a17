/*
 * Runs the in-game scene for the player's vehicle: SetupCar places the car and points the camera
 * scripts at it, Update keeps the car within the world and recovers it after a fall, and the
 * button handlers switch camera views, reset the car or return to vehicle selection. The target
 * set by SetupCar is shared state; OnCam and OnReset use it without a null check.
 */
using UnityEngine;

public class Logic : MonoBehaviour {
	
	public GameObject target;
	
	/// <summary>
	/// Current camera view, cycled by OnCam: 0 fixed driver-front view, 1 smooth follow, 2 look-at.
	/// </summary>
	public int camMode;

    /// <summary>
    /// Seconds of play summed in Update, restarted at 0 each time it reaches 900.
    /// </summary>
    public float timeLeft;

    public GoogleAnalyticsV3 googleAn; 

	/// <summary>
	/// When true, Update clamps the car's x and wraps its z.
	/// </summary>
	public bool worldBounds;

    public GameObject content;

    /// <summary>
    /// Chat row template; it must carry a ChatItem component.
    /// </summary>
    public GameObject prefab; 

	// Use this for initialization
	void Start () {
        googleAn.LogScreen("Ingame"); 

		if (Shared.instance.playerCar != null) {
			SetupCar(Shared.instance.playerCar);
		}
	}
	
	public void SetupCar(GameObject car) {
		// A null car is ignored, leaving any previous target in place.
		if (car == null) return;
	    
		target = car;
		// Spawn pose near the origin, turned 230 degrees about the vertical axis, with all motion
		// cleared so no momentum carries over.
		target.transform.position = new Vector3(-4, 0.5f, 0);
		target.transform.rotation = Quaternion.Euler(new Vector3(0, 230, 0));
		target.rigidbody.velocity = Vector3.zero;
		target.rigidbody.angularVelocity = Vector3.zero;

		// Both camera scripts track the car's child named COM; cars whose name lacks Bus get a
		// follow distance of 7.
		Camera.main.GetComponent<CamSmoothFollow>().target = target.transform.Find("COM");
		Camera.main.GetComponent<CamSmoothLookAt>().target = target.transform.Find("COM");	
		if (!target.name.Contains("Bus")) {
			Camera.main.GetComponent<CamSmoothFollow>().distance = 7f;
		}
		Camera.main.GetComponent<CamFixTo>().Pos = GameObject.Find("DriverFrontPos").transform;
        Camera.main.GetComponent<CamFixTo>().enabled = true;

        // Online, Photon message processing is switched on once the car has been placed.
        if (!PhotonNetwork.offlineMode)
        {
            PhotonNetwork.isMessageQueueRunning = true;
        }
	}
	
    void Update()
    {
        timeLeft += Time.deltaTime;

        // Every 900 seconds (15 minutes) of summed frame time an interstitial ad event is logged.
        if (timeLeft >= 900)
        {
            googleAn.LogEvent("ads", "ads_show", "ingame_interstital", 1);

            timeLeft = 0; 
        }

        if (target == null) return;

        Vector3 newpos = target.transform.position;
        float worldSize = 950;
        // x is clamped to plus or minus 950, while z beyond plus or minus 1500 jumps to the
        // opposite edge, e.g. z = 1501 becomes -1500.
        if (worldBounds)
        {
            if (newpos.x > worldSize) newpos.x = worldSize;
            if (newpos.x < -worldSize) newpos.x = -worldSize;
            if (newpos.z > worldSize + 550) newpos.z = -(worldSize + 550);
            if (newpos.z < -(worldSize + 550)) newpos.z = worldSize + 550;
        }
        // At y of -5 or below the car goes to the world origin with motion stopped, overriding the
        // bounds step above.
        if (newpos.y <= -5.0f)
        {
            newpos.y = 0.0f;
            newpos.x = 0.0f;
            newpos.z = 0.0f;
            target.rigidbody.velocity = Vector3.zero;
            target.rigidbody.angularVelocity = Vector3.zero;
        }
        target.transform.position = newpos;

    }
	
	public void OnCam() {
		// Cycles 0 to 1 to 2 and back to 0; any other value stays as is and no camera script is
		// toggled below.
		if (this.camMode == 0)
		    this.camMode = 1;
		else if (this.camMode == 1)
			this.camMode = 2;
		else if (this.camMode == 2)
			this.camMode = 0;
		
		Camera.main.GetComponent<CamSmoothFollow>().target = target.transform.Find("COM");
		
		if (camMode == 0) {
			Camera.main.GetComponent<CamSmoothFollow>().enabled = false;
            Camera.main.GetComponent<CamFixTo>().enabled = true;
			Camera.main.GetComponent<CamSmoothLookAt>().enabled = false;
		}
		else if (camMode == 1) {
			Camera.main.GetComponent<CamSmoothFollow>().enabled = true;
            Camera.main.GetComponent<CamFixTo>().enabled = false;
			Camera.main.GetComponent<CamSmoothLookAt>().enabled = false;
		}
		else if (camMode == 2) {
			Camera.main.GetComponent<CamSmoothFollow>().enabled = false;
            Camera.main.GetComponent<CamFixTo>().enabled = false;
			Camera.main.GetComponent<CamSmoothLookAt>().enabled = true;
		}
	}
	
	public void OnReset() {
		// Keeps x and z, lifts the car to height 5, sets it upright and stops all motion.
		Vector3 resetPos = target.transform.position;
		resetPos.y = 5.0f;
		target.transform.position = resetPos;
		target.transform.rotation = Quaternion.identity;
		target.transform.rigidbody.velocity = Vector3.zero;
		target.transform.rigidbody.angularVelocity = Vector3.zero;
	}
	
	public void OnMenu() {
        Camera.main.GetComponent<CamSmoothFollow>().enabled = false;
        Camera.main.GetComponent<CamFixTo>().enabled = false;    

        // A locally held car is destroyed and cleared; without one the Photon connection is
        // dropped instead.
        if (Shared.instance.playerCar != null)  {
            Object.DestroyObject(Shared.instance.playerCar.gameObject);
            Shared.instance.playerCar = null;
        }
		else {
			PhotonNetwork.Disconnect();
		}
		
		Application.LoadLevel("VehicleSel");
	}

    public void AddChatMessage(string usr, string msg)
    {
        // Builds one chat row, fills it with user and text, and attaches it under content keeping
        // local layout values.
        GameObject chat = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
        chat.GetComponent<ChatItem>().Init(usr, msg);
        chat.transform.SetParent(content.transform, false);
        chat.transform.localScale = Vector3.one;

        // A value far below 0 drives the scroll view toward its bottom end.
        content.GetComponentInParent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition = -5000;
    }
}
