/*
 * Each frame, turns every brake light object on while the car control on the same object reports
 * braking or negative motor input.
 */
using UnityEngine;

public class Lights : MonoBehaviour {
	
	public GameObject[] brakeLights;
	private CarControl carControl;
	
	void Start() {
		carControl = GetComponent<CarControl>();
	}
	
	void Update() {
		// Any nonzero brake value counts, so small or negative brake input also lights them.
		if(carControl.brakeInput != 0 || carControl.motorInput < 0)
			SetBrakeLights(true);
		else
			SetBrakeLights(false);
	}

	private void SetBrakeLights(bool v) {
		for(int i = 0; i < brakeLights.Length; i++) {
			brakeLights[i].gameObject.SetActive(v);
		}
	}
}
