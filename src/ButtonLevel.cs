/*
 * Starts the level chosen by a button. Offline, it loads the scene "Level" plus the number
 * directly. Online, it creates a Photon room from saved game settings and loads the scene after
 * joining, or returns to Lobby if creation fails.
 */
using UnityEngine;
using System.Collections;

public class ButtonLevel : MonoBehaviour
{
    public int levelNumber = 0;
    private int currentLevel = 0;

    void OnClick()
    {
        currentLevel = levelNumber;

        if (PhotonNetwork.offlineMode)
        {
            Application.LoadLevel("Level" + currentLevel);
        }
        else
        {
            RunGame();
        }
    }

    private void OnJoinedRoom()
    {
        // currentLevel stays 0 until OnClick runs, so this does nothing for a button that was not
        // clicked.
        if (currentLevel <= 0)
            return;
        // Pausing the message queue holds incoming network messages while the new scene loads.
        PhotonNetwork.isMessageQueueRunning = false;
        Application.LoadLevel("Level" + currentLevel);
    }

    void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        if (currentLevel <= 0)
            return;
        Application.LoadLevel("Lobby");
    }

    void RunGame()
    {
        string[] customPropsToExpose = new string[]{"map"};

        ExitGames.Client.Photon.Hashtable customProps = new ExitGames.Client.Photon.Hashtable() { { "map", currentLevel } };

        // The room is visible unless Game_Private is 1 and uses Game_Players as its capacity;
        // "map" is listed in the lobby.
        PhotonNetwork.CreateRoom(PlayerPrefs.GetString("Game_Name"), PlayerPrefs.GetInt("Game_Private") != 1, true, PlayerPrefs.GetInt("Game_Players"), customProps, customPropsToExpose);
    }
}
