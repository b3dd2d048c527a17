// Stand-in for the vehicle-physics asset: its car, sound and camera scripts with the fields the game sets. No physics.
using UnityEngine;

public class CarControl : MonoBehaviour
{
	public float motorInput, steerInput, brakeInput, handbrakeInput;
	public bool readUserInput = true;
}
public class CarSound : MonoBehaviour { public AudioSource HornSound; }
public class CamSmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10;
}
public class CamSmoothLookAt : MonoBehaviour { public Transform target; }
public class CamFixTo : MonoBehaviour { public Transform Pos; }
