/*
 * Keeps the screen awake, caps the frame rate at 30 and opens the language selection scene after
 * 3.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour
{
	void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 30;
		StartCoroutine(DelaySplash());
	}

	IEnumerator DelaySplash()
	{
		yield return new WaitForSeconds(3.5f);
		Application.LoadLevel("LangSel");
	}
}
