using UnityEngine;
using UnityEngine.UI;

public class Lobby : MonoBehaviour
{
	public InputField gameName;
	public Slider gamePlayers;
	public Toggle gamePrivate;

	/// <summary>
	/// The room list's content; each room gets one ServerItem made from serverItem.
	/// </summary>
	public Transform content;
	public GameObject serverItem;

	void Start()
	{
		// Offline needs no server; online the lobby sends its room list once connected.
		if (!PhotonNetwork.offlineMode)
		{
			PhotonNetwork.ConnectUsingSettings("1.0");
		}
	}

	/// <summary>
	/// The change event of each settings field; ButtonLevel creates the room from these.
	/// </summary>
	public void SaveSettings()
	{
		PlayerPrefs.SetString("Game_Name", gameName.text);
		PlayerPrefs.SetInt("Game_Players", (int)gamePlayers.value);
		PlayerPrefs.SetInt("Game_Private", gamePrivate.isOn ? 1 : 0);
		PlayerPrefs.Save();
	}

	void OnReceivedRoomListUpdate()
	{
		foreach (Transform item in content)
		{
			DestroyObject(item.gameObject);
		}

		foreach (RoomInfo room in PhotonNetwork.GetRoomList())
		{
			GameObject item = (GameObject)Instantiate(serverItem, Vector3.zero, Quaternion.identity);
			// Named after its room so that it can be told apart.
			item.name = room.name;
			item.transform.SetParent(content, false);
			item.GetComponent<ServerItem>().Init(room.name, room.playerCount, room.maxPlayers, (int)room.customProperties["map"]);
		}
	}

	private void OnJoinedRoom()
	{
		// The creator is the master client, and its ButtonLevel loads the level.
		if (PhotonNetwork.isMasterClient)
			return;
		PhotonNetwork.isMessageQueueRunning = false;
		Application.LoadLevel("Level" + PhotonNetwork.room.customProperties["map"]);
	}
}
