/*
 * Deactivates the chat box at start when Photon runs in offline mode.
 */
using UnityEngine;

public class ChatBox : MonoBehaviour
{
	void Start(){
		
		if(PhotonNetwork.offlineMode){
			gameObject.SetActive(false);

		}

	}
		

}
