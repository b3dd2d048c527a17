/*
 * Sends the typed chat text to every player as a ChatMessage RPC through the target car's
 * PhotonView.
 */
using UnityEngine;
using UnityEngine.UI; 

public class MessageService : MonoBehaviour {

    public InputField inputMessage;
    public Logic logic; 
	
    public void SubmitMessage()
    {
        // Empty input is ignored; otherwise the field is cleared after sending.
        if (inputMessage.text.Length <= 0) return; 

        PhotonView pv = PhotonView.Get(logic.target);
        pv.RPC("ChatMessage", PhotonTargets.All, new object[] { pv.owner.name, inputMessage.text });

        inputMessage.text = string.Empty; 
    }
}
