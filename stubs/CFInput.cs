// Stand-in for the touch-input plug-in's CFInput: buttons and axes come from the engine stand-in's Input.
public static class CFInput
{
	public static bool GetButton(string name) => UnityEngine.Input.GetButton(name);
	public static float GetAxis(string name) => UnityEngine.Input.GetAxis(name);
}
