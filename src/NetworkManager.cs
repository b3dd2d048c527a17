/*
 * Places the local player's car when the scene starts and posts room chat notices. Offline, it
 * shows the shared car and turns off its networking; online, it spawns a Photon-instantiated car.
 * Both paths go through SetupCar, which hands the car to the camera's Logic and enables control.
 * Photon join and leave callbacks post to the chat through logic.
 */
using UnityEngine;

public class NetworkManager : MonoBehaviour {

    public Logic logic;

    private Vector3 spawnPos = new Vector3(0,5,0);

    void Start(){

        if (PhotonNetwork.offlineMode)
        {
            Shared.instance.playerCar.gameObject.SetActive(true);
            SetupCar(Shared.instance.playerCar);
      
            // Offline, the car's PhotonView and NetworkCar are turned off, then this manager's own
            // object is deactivated.
            Shared.instance.playerCar.GetComponent<PhotonView>().enabled = false;
            Shared.instance.playerCar.GetComponent<NetworkCar>().enabled = false;
            gameObject.SetActive(false);

        }else{

            // The integer Random.Range excludes its maximum, so x and z each fall from -60 to -51.
            spawnPos.x = UnityEngine.Random.Range(-60,-50);
            spawnPos.z = UnityEngine.Random.Range(-60,-50);

            GameObject go = PhotonNetwork.Instantiate(Shared.instance.playerCarName,spawnPos, Quaternion.identity, 0);
            SetupCar(go);
            string room = PhotonNetwork.room.name;

            // playerCount includes the local player, so with 3 players in the room this reports 2
            // others.
            logic.AddChatMessage(room, "You are here with " + (PhotonNetwork.room.playerCount-1) + " other Player)s( Welcome!");
        }
    }

    void SetupCar(GameObject go){
        go.name = Shared.instance.playerCarName + "_Local";
        Camera.main.GetComponent<Logic>().SetupCar(go);
        Camera.main.GetComponent<Logic>().enabled = true;
        Camera.main.GetComponent<UserControl>().enabled = true;
        // Only the local car's "Txt" child is hidden.
        go.transform.Find("Txt").gameObject.SetActive(false);
    }

    void OnPhotonPlayerConnected(PhotonPlayer player){
        logic.AddChatMessage(player.name, "User joined.");
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player){
        logic.AddChatMessage(player.name, "User left.");
    }
}
