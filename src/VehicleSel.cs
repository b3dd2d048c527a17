using UnityEngine;

public class VehicleSel : MonoBehaviour
{
	/// <summary>
	/// carName is the car's Resources name.
	/// </summary>
	public void SelectCar(string carName)
	{
		Shared.instance.playerCarName = carName;
	}

	public void OnSinglePlayer()
	{
		PhotonNetwork.offlineMode = true;

		// The car stays hidden until NetworkManager shows it in the level.
		GameObject car = (GameObject)Instantiate(Resources.Load<GameObject>(Shared.instance.playerCarName), Vector3.zero, Quaternion.identity);
		car.SetActive(false);
		DontDestroyOnLoad(car);
		Shared.instance.playerCar = car;

		Application.LoadLevel("Lobby");
	}

	/// <summary>
	/// Online the car is made in the level by PhotonNetwork.Instantiate, so Shared.playerCar stays empty.
	/// </summary>
	public void OnMultiPlayer()
	{
		PhotonNetwork.offlineMode = false;
		Application.LoadLevel("PreLobby");
	}
}
