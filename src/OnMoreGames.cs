/*
 * Opens a fixed external store web page when OnClick runs.
 */
using UnityEngine;

public class OnMoreGames : MonoBehaviour {

	void OnClick(){
		Application.OpenURL ("https://play.google.com/store/apps/dev?id=0000000000000000000");
	}
}
