// The engine's part: builds the scenes and prefabs, runs the frames and passes a player's typed commands in.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
	/// <summary>
	/// Sets up the scenes and prefabs once. Then each input line, until the input ends or reads
	/// "quit", runs one command followed by one frame.
	/// </summary>
	public static void Main()
	{
		Start();
		for (string line; (line = Console.ReadLine()) != null && line != "quit";) Run(line);
	}

	/// <summary>A new object with one component, under parent when one is given.</summary>
	static T New<T>(string name, Component parent = null) where T : Component, new()
	{
		// The GameObject constructor adds the object to the scene and gives it a Transform. A null
		// parent leaves it at the root.
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent?.transform);
		// Asking for Transform returns the one the constructor already made rather than adding a
		// second one. Any other type is added fresh.
		return g.GetComponent<T>() ?? g.AddComponent<T>();
	}

	static GameObject Car(string name)
	{
		GameObject g = new GameObject(name);
		g.AddComponent<Rigidbody>();
		g.AddComponent<Collider>();
		g.AddComponent<CarControl>();
		// The Horn child's AudioSource becomes the car's horn, and two empty children serve as its
		// brake lights.
		g.AddComponent<CarSound>().HornSound = New<AudioSource>("Horn", g.transform);
		g.AddComponent<Lights>().brakeLights = new[] { New<Transform>("BrakeLightL", g.transform).gameObject, New<Transform>("BrakeLightR", g.transform).gameObject };
		g.AddComponent<PhotonView>();
		g.AddComponent<NetworkCar>();
		New<Transform>("COM", g.transform);
		New<Transform>("DriverFrontPos", g.transform);
		New<TextMesh>("Txt", g.transform);
		return g;
	}

	static void Level()
	{
		Camera cam = New<Camera>("Main Camera");
		GameObject g = cam.gameObject;
		Logic logic = g.AddComponent<Logic>();
		// Both start disabled. The frame loop gives Awake, Start and Update only to enabled
		// behaviours, so neither runs until something enables it.
		logic.enabled = g.AddComponent<UserControl>().enabled = false;
		g.AddComponent<CamSmoothFollow>();
		g.AddComponent<CamSmoothLookAt>();
		g.AddComponent<CamFixTo>();
		logic.worldBounds = true;
		logic.googleAn = New<GoogleAnalyticsV3>("Analytics");
		// This finds the prefab because Start registers ChatItem before any scene loads.
		logic.prefab = Resources.Load<GameObject>("ChatItem");
		New<NetworkManager>("NetworkManager").logic = logic;
		ChatBox box = New<ChatBox>("ChatBox");
		RectTransform panel = New<RectTransform>("Panel", box);
		logic.content = new GameObject("Content");
		logic.content.transform.SetParent(New<ScrollRect>("Scroll", panel).transform);
		MessageService message = New<MessageService>("Message", panel);
		message.logic = logic;
		message.inputMessage = message.gameObject.AddComponent<InputField>();
		RszChat resize = New<RszChat>("Resize", box);
		resize.panel = panel.transform;
		New<Text>("Label", resize);
		ResetObj barrel = New<ResetObj>("Barrel");
		barrel.transform.position = new Vector3(10, 0, 10);
		barrel.gameObject.AddComponent<Rigidbody>();
		barrel.gameObject.AddComponent<Collider>();
		// The ground is only a Collider with the Ground tag; nothing else in the level is tagged.
		New<Collider>("Ground").gameObject.tag = "Ground";
	}

	/// <summary>Registers the scenes and prefabs, loads Splash and starts the ad plug-in; tests start here too.</summary>
	public static void Start()
	{
		Engine.Reset();
		PhotonNetwork.Reset();
		// Shared.Awake destroys any new Shared while the static instance is set. An instance left
		// over from an earlier Start would therefore make the VehicleSel scene's Shared remove
		// itself.
		Shared.instance = null;
		Console.WriteLine("== " + MenuPolicySetup.GetProductName() + " ==");
		// Each Instantiate of a prefab calls its builder, so every copy is a freshly built object
		// tree.
		Engine.Prefab("Car", () => Car("Car"));
		Engine.Prefab("Bus", () => Car("Bus"));
		Engine.Prefab("ChatItem", () =>
		{
			ChatItem item = New<ChatItem>("ChatItem");
			item.bg = item.gameObject.AddComponent<Image>();
			item.u = New<Text>("Name", item);
			item.m = New<Text>("Text", item);
			return item.gameObject;
		});
		Engine.Prefab("ServerItem", () =>
		{
			ServerItem item = New<ServerItem>("ServerItem");
			item.text = item.gameObject.AddComponent<Text>();
			item.btn = New<Button>("Join", item);
			return item.gameObject;
		});
		Engine.scenes["Splash"] = () => { New<Splash>("Splash"); New<AdmobAdAgent>("AdmobAdAgent"); };
		Engine.scenes["LangSel"] = () =>
		{
			ClickHandler langSel = New<ClickHandler>("LangSel");
			langSel.lblArab = langSel.gameObject.AddComponent<UILabel>();
			langSel.lblArab.text = "العربية";
		};
		Engine.scenes["VehicleSel"] = () =>
		{
			New<Shared>("Shared").playerCarName = "Car";
			New<VehicleSel>("VehicleSel");
			New<OnMoreGames>("MoreGames");
			New<Camera>("Camera");
		};
		Engine.scenes["PreLobby"] = () =>
		{
			New<Camera>("Camera");
			New<PreLobby>("PreLobby").inputUsername = New<InputField>("Username");
		};
		Engine.scenes["Lobby"] = () =>
		{
			New<Camera>("Camera");
			New<ButtonLevel>("Level1").levelNumber = 1;
			New<ButtonLevel>("Level2").levelNumber = 2;
			Lobby lobby = New<Lobby>("Lobby");
			lobby.gameName = New<InputField>("GameName", lobby);
			lobby.gamePlayers = New<Slider>("GamePlayers", lobby);
			lobby.gamePrivate = New<Toggle>("GamePrivate", lobby);
			lobby.content = New<ScrollRect>("Rooms", lobby).transform;
			lobby.serverItem = Resources.Load<GameObject>("ServerItem");
		};
		// Both levels run the same builder, so they are identical scenes.
		Engine.scenes["Level1"] = Engine.scenes["Level2"] = Level;
		// LoadLevel only records the name. Engine.Load then builds Splash now, before the ad setup
		// runs, instead of at the first frame.
		Application.LoadLevel("Splash");
		Engine.Load();
		ADXXX_Setup.Setup();
	}

	/// <summary>One typed command, then one frame of 1/30 s.</summary>
	public static void Run(string line)
	{
		// A bad command is printed and the frame still runs. Examples are an unknown object name,
		// which leaves o null, or too few words.
		try { Command(line); }
		catch (Exception e) { Console.WriteLine("Can't: " + e.Message); }
		Engine.Frame();
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same under any machine locale.
	/// </summary>
	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static void Command(string line)
	{
		// Words are quoted runs or runs of non-spaces, with the quotes removed: type GameName "My
		// room" gives type, GameName and My room.
		string[] t = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
		// Everything after the second word, joined by single spaces.
		string rest = string.Join(" ", t.Skip(2));
		// The second word is looked up as an object for every command, even where it is a key,
		// player or room name. If no active object has that name, o is null.
		GameObject o = t.Length > 1 ? GameObject.Find(t[1]) : null;
		switch (t.FirstOrDefault())
		{
			case "send": o.SendMessage(t[2], t.Length > 3 ? t[3] : null); break;
			case "type":
				// A Slider takes a number and a Toggle is on only for "1"; anything else is
				// treated as an InputField.
				if (o.GetComponent<Slider>() != null) o.GetComponent<Slider>().value = F(rest);
				else if (o.GetComponent<Toggle>() != null) o.GetComponent<Toggle>().isOn = rest == "1";
				else o.GetComponent<InputField>().text = rest;
				break;
			// Frame clears the down keys at its end, so the key counts as down for the coming
			// frame only.
			case "key": Input.down.Add(Enum.Parse<KeyCode>(t[1])); break;
			case "hold": Input.held.Add(t[1]); break;
			case "release": Input.held.Remove(t[1]); break;
			case "axis": Input.axes[t[1]] = F(t[2]); break;
			// Frames run at 30 per second: wait 0.5 gives Round(15) = 15 frames, and Run then adds
			// one more.
			case "wait": for (int i = (int)Math.Round(F(t[1]) * 30); i > 0; i--) Engine.Frame(); break;
			case "hit": o.SendMessage("OnCollisionEnter", new Collision { collider = GameObject.Find(t[2]).GetComponent<Collider>() }); break;
			case "move": o.transform.position = new Vector3(F(t[2]), F(t[3]), F(t[4])); break;
			case "room": PhotonNetwork.AddRoom(t[1], int.Parse(t[2]), int.Parse(t[3]), int.Parse(t[4])); break;
			// Needs a current room, and the new player's car is always a Car.
			case "join": PhotonNetwork.Enter(t[1], "Car"); break;
			case "leave": PhotonNetwork.Leave(t[1]); break;
			case "say":
				// Objects without a PhotonView give null, which the ?. passes over. First throws
				// when that player owns no view, and Run prints the error.
				Engine.scene.Select(g => g.GetComponent<PhotonView>()).First(v => v?.owner?.name == t[1]).RPC("ChatMessage", PhotonTargets.All, t[1], rest);
				break;
			case "look": Look(); break;
			default: Console.WriteLine("Commands: send type key hold release axis wait hit move room join leave say look quit"); break;
		}
	}

	/// <summary>One line per active object, children indented under their parent: name, position, the text it shows and its behaviours, "-" before a disabled one.</summary>
	static void Look()
	{
		Console.WriteLine($"[{Application.loadedLevelName}] language {Localization.instance.currentLanguage}, {(PhotonNetwork.offlineMode ? "offline" : "online")}");
		// Only roots are listed here; the recursion prints each child under its parent.
		foreach (GameObject g in Engine.scene.Where(g => g.transform.parent == null).ToArray()) Look(g, "");
	}

	static void Look(GameObject g, string indent)
	{
		// An inactive object hides its whole subtree.
		if (!g.activeSelf) return;
		// The first text found among Text, UILabel, TextMesh and InputField, checked in that
		// order.
		string text = new[] { g.GetComponent<Text>()?.text, g.GetComponent<UILabel>()?.text, g.GetComponent<TextMesh>()?.text, g.GetComponent<InputField>()?.text }
			.FirstOrDefault(s => s != null);
		string behaviours = string.Join("", g.GetComponents<Behaviour>().Select(b => (b.enabled ? " " : " -") + b.GetType().Name));
		// Newlines are shown as \n so that each object stays on one line.
		Console.WriteLine($"{indent}{g.name} {g.transform.position}{(text == null ? "" : " \"" + text.Replace("\n", "\\n") + "\"")}{behaviours}");
		foreach (Transform c in g.transform) Look(c.gameObject, indent + "  ");
	}
}
