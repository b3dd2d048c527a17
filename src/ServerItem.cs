/*
 * Fills one room-list entry with its name, player count and map, and joins that room when Join is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerItem : MonoBehaviour
{
	public Text text;
	public Button btn;

	private string roomName;

	public void Init(string name, int playerCount, int maxPlayers, int mapId)
	{
		roomName = name;
		string map = "Desert";
		// Any id other than 2, including unknown values, shows as Desert.
		if (mapId == 2) map = "Town";

		text.text = name + "\n" + playerCount.ToString() + "/" + maxPlayers.ToString() + "\n" + map;
		text.text = ArabicSupport.ArabicFixer.Fix(text.text, false, false);

		// A full room hides the button, and Join hides it too so a second click cannot send
		// another request.
		if (playerCount >= maxPlayers)
			btn.gameObject.SetActive(false);
	}

	public void Join()
	{
		btn.gameObject.SetActive(false);
		PhotonNetwork.JoinRoom(roomName);
	}
}
