/*
 * Shows an enlarged preview of the chosen car and a username field prefilled from saved
 * preferences, then either goes on to the lobby or returns to vehicle selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreLobby : MonoBehaviour
{
	public InputField inputUsername;

	void Start()
	{
		// Spawn the player's selected vehicle as a preview
		GameObject vehicle = (GameObject)Instantiate(
			Resources.Load<GameObject>(Shared.instance.playerCarName),
			new Vector3(8f, 0f, -12f), Quaternion.identity);
		vehicle.transform.localScale = Vector3.one * 2.5f;

		inputUsername.text = PlayerPrefs.GetString("User_Name", "Unknown");
	}

	void OnContinue()
	{
		// Trimming makes an all-space name count as empty, so nothing is saved and the scene stays
		// put.
		string name = inputUsername.text.Trim();
		if (name.Length > 0)
		{
			PhotonNetwork.player.name = name;
			PlayerPrefs.SetString("User_Name", name);
			PlayerPrefs.Save();
			Application.LoadLevel("Lobby");
		}
	}

	void OnMenu()
	{
		Application.LoadLevel("VehicleSel");
	}
}
