// Stand-in for the Photon PUN 1.x client, its server kept in this process; the host acts as the other players.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon { public class Hashtable : Dictionary<object, object> { } }

namespace Photon { public class MonoBehaviour : UnityEngine.MonoBehaviour { public PhotonView photonView => PhotonView.Get(this); } }

public enum PhotonTargets { All, Others }
public class PunRPC : Attribute { }
public struct PhotonMessageInfo { public double timestamp; }

public class PhotonPlayer
{
	public string name;
	public PhotonPlayer(string name) => this.name = name;
}

public class RoomInfo
{
	public string name;
	public int playerCount = 1, maxPlayers;
	public bool visible = true, open = true;
	public Hashtable customProperties;
}
public class Room : RoomInfo { }

/// <summary>What one car writes, another reads back in the same order.</summary>
public class PhotonStream
{
	public bool isWriting;
	List<object> data = new List<object>();
	int next;
	public PhotonStream(bool isWriting) => this.isWriting = isWriting;
	public void SendNext(object o) => data.Add(o);
	public object ReceiveNext() => data[next++];
	public void Serialize(ref Vector3 v) => Pass(ref v);
	public void Serialize(ref Quaternion q) => Pass(ref q);
	void Pass<T>(ref T v)
	{
		if (isWriting) SendNext(v);
		else v = (T)ReceiveNext();
	}
}

public class PhotonView : Photon.MonoBehaviour
{
	public PhotonPlayer owner;
	public bool isMine => owner == PhotonNetwork.player;
	public static PhotonView Get(Component c) => c.GetComponent<PhotonView>();
	public static PhotonView Get(GameObject g) => g.GetComponent<PhotonView>();

	/// <summary>Calls the [PunRPC] method on this object; no other client exists here.</summary>
	public void RPC(string methodName, PhotonTargets target, params object[] args)
	{
		// Any target but All does nothing here, whereas PUN sends Others to the other clients. All
		// calls only this client's components.
		if (target != PhotonTargets.All) return;
		foreach (UnityEngine.MonoBehaviour b in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
		{
			MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && m.IsDefined(typeof(PunRPC))) m.Invoke(b, args);
		}
	}
}

public static class PhotonNetwork
{
	public static bool offlineMode, connected, isMessageQueueRunning = true, isMasterClient;
	public static PhotonPlayer player = new PhotonPlayer("");
	public static Room room;
	/// <summary>
	/// Frame time, whereas PUN gives the server's synchronized time.
	/// </summary>
	public static double time => Time.time;
	static List<Room> rooms = new List<Room>();
	static List<PhotonPlayer> others = new List<PhotonPlayer>();

	public static void Reset()
	{
		offlineMode = connected = isMasterClient = false;
		isMessageQueueRunning = true;
		player = new PhotonPlayer("");
		room = null;
		rooms.Clear();
		others.Clear();
	}

	/// <summary>
	/// Connects at once and sends the room list within this call, whereas PUN connects
	/// asynchronously and its callbacks come on later frames.
	/// </summary>
	public static bool ConnectUsingSettings(string version)
	{
		connected = true;
		Engine.Broadcast("OnReceivedRoomListUpdate");
		return true;
	}

	public static RoomInfo[] GetRoomList() => rooms.Where(r => r.visible).ToArray();

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
		if (rooms.Any(r => r.name == roomName))
		{
			Engine.Broadcast("OnPhotonCreateRoomFailed", new object[] { (short)32766, "Name taken" });
			return false;
		}
		rooms.Add(room = new Room { name = roomName, visible = isVisible, open = isOpen, maxPlayers = maxPlayers, customProperties = customRoomProperties });
		isMasterClient = true;
		Engine.Broadcast("OnJoinedRoom");
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		Room r = rooms.Find(x => x.name == roomName);
		if (r == null || !r.open || r.playerCount >= r.maxPlayers)
		{
			Engine.Broadcast("OnPhotonJoinRoomFailed", new object[] { (short)32765, "Full or closed" });
			return false;
		}
		r.playerCount++;
		room = r;
		isMasterClient = false;
		Engine.Broadcast("OnJoinedRoom");
		return true;
	}

	public static void Disconnect()
	{
		// No disconnect callback is broadcast, unlike PUN, which sends OnDisconnectedFromPhoton.
		if (room != null && --room.playerCount == 0) rooms.Remove(room);
		room = null;
		others.Clear();
		connected = false;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabName), position, rotation);
		go.GetComponent<PhotonView>().owner = player;
		return go;
	}

	/// <summary>The server's side: a room that another player made.</summary>
	public static void AddRoom(string name, int players, int max, int map)
	{
		rooms.Add(new Room { name = name, playerCount = players, maxPlayers = max, customProperties = new Hashtable { { "map", map } } });
		if (connected) Engine.Broadcast("OnReceivedRoomListUpdate");
	}

	/// <summary>Another player enters the current room with a car.</summary>
	public static void Enter(string name, string carName)
	{
		PhotonPlayer p = new PhotonPlayer(name);
		others.Add(p);
		room.playerCount++;
		Instantiate(carName, Vector3.zero, Quaternion.identity, 0).GetComponent<PhotonView>().owner = p;
		Engine.Broadcast("OnPhotonPlayerConnected", p);
	}

	/// <summary>Another player leaves, and that player's car goes.</summary>
	public static void Leave(string name)
	{
		PhotonPlayer p = others.Find(x => x.name == name);
		if (p == null) return;
		others.Remove(p);
		room.playerCount--;
		foreach (GameObject g in Engine.scene.ToArray())
			if (g.GetComponent<PhotonView>()?.owner == p) UnityEngine.Object.DestroyObject(g);
		Engine.Broadcast("OnPhotonPlayerDisconnected", p);
	}
}
