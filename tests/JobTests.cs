/*
 * Checks the game end to end by feeding text commands to Example.Run and then reading scene names,
 * component fields, PlayerPrefs and PhotonNetwork state. Each test gets a fresh instance whose
 * constructor captures console output and restarts the example, and the helpers chain the menu
 * steps (language, single or multi player, name, lobby settings) so a test can begin inside the
 * offline or online level. Several assertions search the captured console text for lines the game
 * writes, such as analytics, AdMob and OpenURL calls. Parallel runs are turned off because
 * Console.SetOut is process-wide and the game state read here sits behind static members.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the game does, each part through the example's scenes and the commands a player types.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Holds everything written to the console during one test; assertions look for lines in it
	/// with Contains, StartsWith or a line split.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	/// <summary>
	/// xUnit builds a new instance for every test, so each test starts over from the splash scene.
	/// </summary>
	public JobTests()
	{
		// Redirecting before Example.Start matters: text written during start-up, such as the
		// title line checked by ProductName_IsTheTitle, must land in this test's writer.
		Console.SetOut(output);
		Example.Start();
	}

	/// <summary>
	/// Commands run in the given order. Arguments containing spaces are wrapped in quotes, as "Main
	/// Camera" and the all-space user name show.
	/// </summary>
	static void Run(params string[] commands)
	{
		foreach (string command in commands) Example.Run(command);
	}

	static T Find<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();
	static string Level => Application.loadedLevelName;
	/// <summary>
	/// Four seconds passes the 3.5 second splash delay, so LangSel is loaded before English is
	/// chosen, leaving the game on VehicleSel.
	/// </summary>
	static void Menu() => Run("wait 4", "send LangSel OnClick_English");
	static void Offline()
	{
		Menu();
		Run("send VehicleSel OnSinglePlayer", "send Level1 OnClick");
	}
	/// <summary>
	/// Ends in the Lobby with the settings saved as a game named Race for 4 players; Online then
	/// creates that room by clicking Level2.
	/// </summary>
	static void ToLobby()
	{
		Menu();
		Run("send VehicleSel OnMultiPlayer", "type Username علي", "send PreLobby OnContinue",
			"type GameName Race", "type GamePlayers 4", "send Lobby SaveSettings");
	}
	static void Online()
	{
		ToLobby();
		Run("send Level2 OnClick");
	}
	static Transform[] Children(string name) => GameObject.Find(name).transform.Cast<Transform>().ToArray();
	/// <summary>
	/// The last child of Content is the newest chat row, since rows are appended in order.
	/// </summary>
	static ChatItem LastChat() => Children("Content").Last().GetComponent<ChatItem>();
	static (string, string) LastMessage() => (LastChat().u.text, LastChat().m.text);

	[Fact]
	public void Splash_LoadsLangSelAfterThreeAndAHalfSeconds()
	{
		// 3.4 seconds still shows Splash, and the extra 0.1 reaches 3.5, where LangSel loads.
		Run("wait 3.4");
		Assert.Equal("Splash", Level);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.Equal(30, Application.targetFrameRate);
		Run("wait 0.1");
		Assert.Equal("LangSel", Level);
	}

	[Fact]
	public void Language_ShapesArabicLabelAndSetsTheChoice()
	{
		Run("wait 4");
		// The label must hold exactly this escaped character sequence.
		Assert.Equal("\uFE94\uFEF4\uFE91\uFEAE\uFECC\uFEDF\uFE8D", Find<UILabel>("LangSel").text);
		foreach (string language in new[] { "Arabic", "German", "English" })
		{
			Run("send LangSel OnClick_" + language);
			Assert.Equal((language, "VehicleSel"), (Localization.instance.currentLanguage, Level));
			// LangSel is reloaded after each choice so the next click starts from the same scene.
			Application.LoadLevel("LangSel");
			Engine.Load();
		}
	}

	[Fact]
	public void Menu_SinglePlayer_KeepsTheChosenCarHidden()
	{
		Menu();
		// The chosen car is spawned but inactive while in Lobby, then renamed with the _Local
		// suffix once Level1 loads.
		Run("send VehicleSel SelectCar Bus", "send VehicleSel OnSinglePlayer");
		GameObject car = Shared.instance.playerCar;
		Assert.True(PhotonNetwork.offlineMode);
		Assert.Equal(("Bus(Clone)", false, "Lobby"), (car.name, car.activeSelf, Level));
		Run("send Level1 OnClick");
		Assert.Equal(("Bus_Local", "Level1"), (car.name, Level));
		// A bus keeps the follow distance of the camera.
		Assert.Equal(10, Find<CamSmoothFollow>("Main Camera").distance);
	}

	[Fact]
	public void Menu_MultiPlayer_LeadsToTheNameScreen()
	{
		Menu();
		Run("send VehicleSel OnMultiPlayer");
		// Choosing multiplayer leaves offline mode and spawns no player car yet.
		Assert.Equal((false, "PreLobby"), (PhotonNetwork.offlineMode, Level));
		Assert.Null(Shared.instance.playerCar);
	}

	[Fact]
	public void Name_IsTrimmedSavedAndNeededToContinue()
	{
		Menu();
		Run("send VehicleSel OnMultiPlayer");
		Transform preview = GameObject.Find("Car(Clone)").transform;
		Assert.Equal((new Vector3(8, 0, -12), Vector3.one * 2.5f), (preview.position, preview.localScale));
		Assert.Equal("Unknown", Find<InputField>("Username").text);
		// A name of only spaces trims to empty: it is saved as "" and the scene stays PreLobby. "
		// Ali " becomes Ali both as the Photon player name and in PlayerPrefs.
		Run("type Username \"   \"", "send PreLobby OnContinue");
		Assert.Equal(("PreLobby", ""), (Level, PlayerPrefs.GetString("User_Name")));
		Run("type Username \" Ali \"", "send PreLobby OnContinue");
		Assert.Equal(("Lobby", "Ali", "Ali"), (Level, PhotonNetwork.player.name, PlayerPrefs.GetString("User_Name")));
		Application.LoadLevel("PreLobby");
		// One frame lets the reloaded PreLobby fill the field from the saved name.
		Engine.Frame();
		Assert.Equal("Ali", Find<InputField>("Username").text);
		Run("send PreLobby OnMenu");
		Assert.Equal("VehicleSel", Level);
	}

	[Fact]
	public void NewGame_CreatesTheRoomFromTheSettings()
	{
		ToLobby();
		Run("type GamePrivate 1", "send Lobby SaveSettings");
		Assert.Equal(("Race", 4, 1), (PlayerPrefs.GetString("Game_Name"), PlayerPrefs.GetInt("Game_Players"), PlayerPrefs.GetInt("Game_Private")));
		GameObject.Find("Level2").SendMessage("OnClick");
		Room room = PhotonNetwork.room;
		// GamePrivate 1 yields a hidden but open room, and clicking Level2 stores map 2. The
		// message queue stays paused until the next frame loads the level.
		Assert.Equal(("Race", false, true, 4, 2), (room.name, room.visible, room.open, room.maxPlayers, (int)room.customProperties["map"]));
		Assert.False(PhotonNetwork.isMessageQueueRunning);
		Engine.Frame();
		Assert.Equal("Level2", Level);
	}

	[Fact]
	public void NewGame_WithATakenName_LoadsLobbyAgain()
	{
		ToLobby();
		GameObject lobby = GameObject.Find("Lobby");
		// The room command takes a name, player count, maximum and map index; a room named Race
		// already exists, so creating one fails and Lobby is loaded again.
		Run("room Race 1 4 1", "send Level1 OnClick");
		Assert.Equal("Lobby", Level);
		// The old Lobby object being gone shows the scene was loaded afresh rather than kept.
		Assert.False(lobby.inScene);
		Assert.Null(PhotonNetwork.room);
	}

	[Fact]
	public void Lobby_ListsEachRoomOnce_FullOnesWithoutJoin()
	{
		ToLobby();
		// Map 1 shows as Desert and map 2 as Town. A full room (4/4) keeps its row but hides its
		// join button.
		Run("room Desert1 1 4 1", "room Town9 4 4 2");
		Assert.Equal(2, Children("Rooms").Length);
		Assert.Equal("Desert1\n1/4\nDesert", Find<Text>("Desert1").text);
		Assert.True(Find<ServerItem>("Desert1").btn.gameObject.activeSelf);
		Assert.Equal("Town9\n4/4\nTown", Find<Text>("Town9").text);
		Assert.False(Find<ServerItem>("Town9").btn.gameObject.activeSelf);
	}

	[Fact]
	public void Lobby_JoinReachesTheRoomsLevel()
	{
		ToLobby();
		Run("room Desert1 1 4 1");
		ServerItem item = Find<ServerItem>("Desert1");
		// Join hides the button at once and pauses the queue; the next frame loads the level of
		// map 1, and the greeting counts the one player already in the room.
		item.Join();
		Assert.False(item.btn.gameObject.activeSelf);
		Assert.False(PhotonNetwork.isMessageQueueRunning);
		Engine.Frame();
		Assert.Equal(("Level1", "Desert1"), (Level, PhotonNetwork.room.name));
		Assert.Equal(("Desert1", "You are here with 1 other Player)s( Welcome!"), LastMessage());
	}

	[Fact]
	public void LevelStart_Offline_SetsUpSharedCar()
	{
		Offline();
		GameObject car = Shared.instance.playerCar, cam = GameObject.Find("Main Camera");
		Transform com = car.transform.Find("COM");
		// Offline the car starts at (-4, 0.5, 0) turned 230 degrees, and the camera follows and
		// looks at its COM child at distance 7, while the bus earlier kept 10.
		Assert.Equal(("Car_Local", new Vector3(-4, 0.5f, 0), Quaternion.Euler(new Vector3(0, 230, 0))), (car.name, car.transform.position, car.transform.rotation));
		Assert.Equal((com, com, 7f), (cam.GetComponent<CamSmoothFollow>().target, cam.GetComponent<CamSmoothLookAt>().target, cam.GetComponent<CamSmoothFollow>().distance));
		Assert.Same(car.transform.Find("DriverFrontPos"), cam.GetComponent<CamFixTo>().Pos);
		Assert.True(cam.GetComponent<Logic>().enabled && cam.GetComponent<UserControl>().enabled);
		Assert.False(car.transform.Find("Txt").gameObject.activeSelf);
		// Offline the name tag and network scripts are off and no NetworkManager or ChatBox
		// exists.
		Assert.False(car.GetComponent<PhotonView>().enabled || car.GetComponent<NetworkCar>().enabled);
		Assert.Null(GameObject.Find("NetworkManager"));
		Assert.Null(GameObject.Find("ChatBox"));
	}

	[Fact]
	public void LevelStart_Online_MakesTheCarAndGreetsPlayers()
	{
		Online();
		GameObject car = GameObject.Find("Car_Local");
		Assert.Equal(new Vector3(-4, 0.5f, 0), car.transform.position);
		Assert.True(PhotonNetwork.isMessageQueueRunning);
		// A newly created room greets with 0 others. Joins and leaves add chat rows with the
		// player's name as sender, and after a leave the remote car object is gone.
		Assert.Equal(("Race", "You are here with 0 other Player)s( Welcome!"), LastMessage());
		Run("join Bob");
		Assert.Equal(("Bob", "User joined."), LastMessage());
		Run("leave Bob");
		Assert.Equal(("Bob", "User left."), LastMessage());
		Assert.Null(GameObject.Find("Car(Clone)"));
		Run("send \"Main Camera\" OnMenu");
		Assert.Equal(("VehicleSel", false), (Level, PhotonNetwork.connected));
	}

	[Fact]
	public void Logic_HoldsTheWorldBoundsAndCountsTheAdTime()
	{
		Offline();
		GameObject car = GameObject.Find("Car_Local");
		Assert.Contains("Analytics screen Ingame", output.ToString());
		// x is clamped: 2000 becomes 950 and -2000 becomes -950. z past the edge moves to the
		// opposite edge: 1600 becomes -1500 and -1600 becomes 1500.
		Run("move Car_Local 2000 3 1600");
		Assert.Equal(new Vector3(950, 3, -1500), car.transform.position);
		Run("move Car_Local -2000 3 -1600");
		Assert.Equal(new Vector3(-950, 3, 1500), car.transform.position);
		car.rigidbody.velocity = Vector3.one;
		// At height -6 the car is sent back to the origin with zero velocity.
		Run("move Car_Local 3 -6 3");
		Assert.Equal((Vector3.zero, Vector3.zero), (car.transform.position, car.rigidbody.velocity));
		// With timeLeft at 899.99 a single frame is enough for the interstitial ad event to be
		// logged.
		Find<Logic>("Main Camera").timeLeft = 899.99f;
		Run("wait 0");
		Assert.Contains("Analytics event ads ads_show ingame_interstital 1", output.ToString());
	}

	[Fact]
	public void Logic_CyclesCamerasResetsAndLeaves()
	{
		Offline();
		GameObject car = GameObject.Find("Car_Local"), cam = GameObject.Find("Main Camera");
		// The tuples read (follow, fixed-to-driver, look-at), so three OnCam presses give follow,
		// then look-at, then the driver view.
		foreach (var views in new[] { (true, false, false), (false, false, true), (false, true, false) })
		{
			Run("send \"Main Camera\" OnCam");
			Assert.Equal(views, (cam.GetComponent<CamSmoothFollow>().enabled, cam.GetComponent<CamFixTo>().enabled, cam.GetComponent<CamSmoothLookAt>().enabled));
		}
		car.rigidbody.velocity = Vector3.one;
		// A height of -2 does not trigger the fall reset seen at -6. OnReset turns (3, -2, 3) into
		// (3, 5, 3) with no rotation and zero velocity.
		Run("move Car_Local 3 -2 3", "send \"Main Camera\" OnReset");
		Assert.Equal((new Vector3(3, 5, 3), Quaternion.identity, Vector3.zero), (car.transform.position, car.transform.rotation, car.rigidbody.velocity));
		Run("send \"Main Camera\" OnMenu");
		Assert.Equal(("VehicleSel", false), (Level, car.inScene));
		Assert.Null(Shared.instance.playerCar);
	}

	[Fact]
	public void Driving_ReadsInputAndEscapeLeaves()
	{
		Offline();
		GameObject car = GameObject.Find("Car_Local");
		CarControl control = car.GetComponent<CarControl>();
		// The car's own input reading is off; the game's script copies Vertical to motor,
		// Horizontal to steer and Brake to handbrake.
		Assert.False(control.readUserInput);
		Run("axis Vertical 0.5", "axis Horizontal -1", "hold Brake", "hold Action", "wait 0.5");
		Assert.Equal((0.5f, -1f, 1f), (control.motorInput, control.steerInput, control.handbrakeInput));
		// Holding Action for half a second must log the sound line exactly once, not once per
		// frame.
		Assert.Single(output.ToString().Split('\n'), line => line.Contains("plays its sound"));
		Run("release Brake");
		Assert.Equal(0, control.handbrakeInput);
		Run("key Escape");
		Assert.Equal(("VehicleSel", false), (Level, car.inScene));
		Assert.Null(Shared.instance.playerCar);
	}

	[Fact]
	public void Driving_EscapeOnline_LeavesTheGame()
	{
		Online();
		Run("key Escape");
		Assert.Equal(("VehicleSel", false), (Level, PhotonNetwork.connected));
		Assert.Null(PhotonNetwork.room);
	}

	[Fact]
	public void BrakeLights_FollowBrakeAndReverse()
	{
		Offline();
		CarControl control = Find<CarControl>("Car_Local");
		GameObject light = control.transform.Find("BrakeLightL").gameObject;
		// The brake light is off at rest, on while braking and while reversing, and off again when
		// driving forward.
		bool off = light.activeSelf;
		control.brakeInput = 1;
		Run("wait 0");
		bool braking = light.activeSelf;
		control.brakeInput = 0;
		Run("axis Vertical -0.5", "wait 0");
		bool reversing = light.activeSelf;
		Run("axis Vertical 0.5", "wait 0");
		Assert.Equal((false, true, true, false), (off, braking, reversing, light.activeSelf));
	}

	/// <summary>
	/// Imitates one network update: from writes its state into the stream, which is then flipped to
	/// reading and handed to the other car with the given send time.
	/// </summary>
	static void Sync(NetworkCar from, NetworkCar to, double timestamp)
	{
		PhotonStream stream = new PhotonStream(true);
		Engine.Call(from, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
		stream.isWriting = false;
		Engine.Call(to, "OnPhotonSerializeView", stream, new PhotonMessageInfo { timestamp = timestamp });
	}

	[Fact]
	public void CarSync_InterpolatesOrPushesTheOtherCar()
	{
		Online();
		// The remote label shows this escaped text and turns to match the local car's rotation.
		Run("join عمر", "axis Vertical 0.5", "hold Action");
		NetworkCar own = Find<NetworkCar>("Car_Local"), other = Find<NetworkCar>("Car(Clone)");
		Transform label = other.transform.Find("Txt");
		Assert.Equal("\uFEAE\uFEE4\uFECB", label.GetComponent<TextMesh>().text);
		Assert.Equal(own.transform.rotation, label.rotation);
		double now = PhotonNetwork.time;
		own.transform.position = Vector3.zero;
		// Snapshots at x 0 and x 10 sent 0.25 and 0.05 seconds ago make the next Update place the
		// other car at x 5; horn and motor input arrive too.
		Sync(own, other, now - 0.25);
		own.transform.position = new Vector3(10, 0, 0);
		Sync(own, other, now - 0.05);
		Assert.True(other.GetComponent<CarSound>().HornSound.isPlaying);
		Engine.Call(other, "Update");
		Assert.Equal(5, other.transform.position.x, 3);
		Assert.Equal(0.5f, other.GetComponent<CarControl>().motorInput, 3);
		own.rigidbody.velocity = new Vector3(0, 0, 7);
		own.rigidbody.angularVelocity = new Vector3(0, 1, 2);
		// Velocities sent half a second ago are copied to the other car's rigidbody as they are.
		Sync(own, other, now - 0.5);
		Engine.Call(other, "Update");
		Assert.Equal((new Vector3(0, 0, 7), new Vector3(0, 1, 2)), (other.rigidbody.velocity, other.rigidbody.angularVelocity));
	}

	[Fact]
	public void Chat_SendsToEveryoneAndListsTheMessage()
	{
		Online();
		Run("type Message مرحبا", "send Message SubmitMessage");
		// The sender shows as the shaped user name, and the message field is cleared after
		// sending.
		Assert.Equal(("\uFEF2\uFEE0\uFECB", "\uFE8E\uFE92\uFEA3\uFEAE\uFEE3"), LastMessage());
		Assert.Equal("", Find<InputField>("Message").text);
		int count = Children("Content").Length;
		// Submitting an empty field adds no row.
		Run("send Message SubmitMessage");
		Assert.Equal(count, Children("Content").Length);
		Assert.Equal(-5000, Find<ScrollRect>("Scroll").verticalNormalizedPosition);
		Image bg = LastChat().bg;
		// The newest row is tinted at first and turns white after one second.
		Assert.True(bg.color.g < 1);
		Run("wait 1");
		Assert.Equal(Color.white, bg.color);
		Transform panel = GameObject.Find("Panel").transform;
		// Each Toggle flips the panel between x -330 with >>> and x 0 with <<<.
		Run("send Resize Toggle");
		Assert.Equal((-330f, ">>>"), (panel.localPosition.x, Find<Text>("Label").text));
		Run("send Resize Toggle");
		Assert.Equal((0f, "<<<"), (panel.localPosition.x, Find<Text>("Label").text));
	}

	[Fact]
	public void Props_ReturnFiveSecondsAfterAHit()
	{
		Offline();
		GameObject barrel = GameObject.Find("Barrel");
		// A hit from Ground does not send the barrel back, even after 6 seconds.
		Run("move Barrel 1 1 1", "hit Barrel Ground", "wait 6");
		Assert.Equal(new Vector3(1, 1, 1), barrel.transform.position);
		barrel.rigidbody.velocity = Vector3.one;
		// The barrel returns to (10, 0, 10) five seconds after the first car hit. The second hit
		// neither restarts nor adds a return, since the barrel stays at (2, 2, 2) past five
		// seconds after it.
		Run("hit Barrel Car_Local", "wait 4", "hit Barrel Car_Local");
		Assert.Equal(new Vector3(1, 1, 1), barrel.transform.position);
		Run("wait 0.9");
		Assert.Equal((new Vector3(10, 0, 10), Vector3.zero), (barrel.transform.position, barrel.rigidbody.velocity));
		Run("move Barrel 2 2 2", "wait 4.5");
		Assert.Equal(new Vector3(2, 2, 2), barrel.transform.position);
	}

	[Fact]
	public void AdsSetup_CopiesTheChildTagAndStartsAdMob()
	{
		// The static flag is set only around Start and cleared at once, so later tests see the
		// default.
		ADXXX_Base.tagForChildren = true;
		Example.Start();
		ADXXX_Base.tagForChildren = false;
		Assert.True(UnityEngine.Object.FindObjectOfType<AdmobAdAgent>().tagForChildrenDirectedTreatment);
		Assert.Contains("AdMob init YOUR_ADMOB_BANNER_UNIT_ID YOUR_ADMOB_INTERSTITIAL_UNIT_ID", output.ToString());
	}

	[Fact]
	public void MoreGames_OpensTheStorePage()
	{
		Menu();
		Run("send MoreGames OnClick");
		// The store page is opened through OpenURL, which writes this line.
		Assert.Contains("OpenURL https://play.google.com/store/apps/dev?id=0000000000000000000", output.ToString());
	}

	[Fact]
	public void ProductName_IsTheTitle()
	{
		// The title is the first thing Example.Start writes to the console.
		Assert.StartsWith("== Real Drift King ==", output.ToString());
	}
}
