// The host's part of the engine: builds each scene as plain GameObjects with the game's scripts
// attached, plays frames, and takes the player's commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MadLevelManager;
using UnityEngine;
using UnityEngine.UI;

public class Game {
	/// <summary>
	/// Length of each frame that wait plays: wait 1.75 runs seven frames of 0.25 s; wait 0.3 runs
	/// 0.25 s, then about 0.05 s.
	/// </summary>
	const float FrameLength = 0.25f;
	/// <summary>
	/// The i-th name is the trigger field that gets "animal i+1", so cheetah receives animal 1;
	/// each must match a public field of trigger exactly, case included, or GetField gives null and
	/// SetValue throws.
	/// </summary>
	static readonly string[] animalFields = { "cheetah", "lion", "elephant", "Zebra", "deer", "bear", "tiger", "stag", "cow", "fox", "boar", "hipo", "rhino" };
	/// <summary>
	/// Main behaviour of the current scene, which the click and touch commands check; null on level
	/// select, whose scene is built with no objects.
	/// </summary>
	MonoBehaviour script;

	/// <summary>
	/// Clearing PlayerPrefs and loading scene 0 gives each Game a fresh saved state and the menu;
	/// the load only marks the scene, and Frame(0) builds it and runs its Start.
	/// </summary>
	public Game(bool android = false) {
		PlayerPrefs.DeleteAll();
		Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
		Engine.scenes = new[] { "mainmenu", "MadLevel", "level" };
		Engine.quit = false;
		Application.LoadLevel(0);
		Frame(0);
	}

	public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);

	// Plays a frame; a scene loaded in it is built and its first frame played.
	void Frame(float seconds) {
		Engine.Frame(seconds);
		if (Engine.sceneToLoad == null) return;
		// The old scene's objects and coroutines go first; any other name, such as MadLevel,
		// leaves the scene empty.
		Engine.Clear();
		script = Engine.sceneToLoad == "mainmenu" ? BuildMenu() : Engine.sceneToLoad == "level" ? BuildLevel() : null;
		// Cleared before the second frame, so a load that a new scene's Start asks for stays
		// pending until the next Frame call.
		Engine.sceneToLoad = null;
		Engine.Frame(0);
	}

	static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

	/// <summary>
	/// Objects are numbered from 1, "parking 1" to "parking 13", and setup gets the same n.
	/// </summary>
	static GameObject[] Many(string name, int count, Action<GameObject, int> setup) =>
		Enumerable.Range(1, count).Select(n => { var o = new GameObject($"{name} {n}"); setup(o, n); return o; }).ToArray();

	MonoBehaviour BuildMenu() {
		var menu = Add<mainmenu>("menu");
		menu.exitwind = Add<Canvas>("exitwind");
		menu.ratewind = Add<Canvas>("ratewind");
		menu.playbtn = Add<Button>("playbtn");
		menu.morebtn = Add<Button>("morebtn");
		menu.ratebtn = Add<Button>("ratebtn");
		menu.exitbtn = Add<Button>("exitbtn");
		return menu;
	}

	MonoBehaviour BuildLevel() {
		var truck = new GameObject("truck");
		var game = truck.AddComponent<gameplay>();
		truck.AddComponent<VehicleControl>();
		truck.AddComponent<Rigidbody>();
		game.PlayerTruck = truck.transform;
		game.plyr = truck;
		game.parking = Many("parking", 13, (o, n) => { o.layer = 8; o.AddComponent<Collider>(); });
		game.camera = Many("camera", 13, (o, n) => { });
		game.Joystics = Many("joystick", 13, (o, n) => { });
		game.Animals = Many("animal", 13, (o, n) => {
			o.tag = "Animal";
			o.AddComponent<Collider>();
			o.AddComponent<Animation>();
			o.AddComponent<idlescript>().target = truck.transform;
		});
		// Location n sits at x = 10n, so "location 3" is at (30, 0, 0); there are 12 of them, one
		// fewer than the other lists.
		game.Location = Many("location", 12, (o, n) => o.transform.position = new Vector3(10 * n, 0, 0)).Select(o => o.transform).ToArray();
		game.txtscore = Add<Text>("score");
		game.Txttime = Add<Text>("time");
		game.success = Add<Canvas>("success");
		game.failed = Add<Canvas>("failed");
		game.timercanvas = Add<Canvas>("timer");
		game.rotatecamera = new GameObject("orbit camera");
		var zone = Add<trigger>("pickup zone");
		zone.transform.position = new Vector3(0, 0, 3);
		zone.truck = truck;
		zone.controlfreek = new GameObject("controlfreek");
		for (int i = 0; i < 13; i++)
			typeof(trigger).GetField(animalFields[i]).SetValue(zone, game.Animals[i]);
		var walker = new GameObject("walking animal");
		walker.AddComponent<Animation>();
		walker.AddComponent<walkanimation>();
		return game;
	}

	public string Run(string command) {
		// Only the first space splits, so "level Level 5" gives command "level" and argument
		// "Level 5".
		var words = command.Trim().Split(' ', 2);
		var arg = words.Length > 1 ? words[1] : "";
		// Drops the first character of the level's arguments: "L5" gives "5", and no level yet
		// gives an empty string.
		var level = (MadLevel.arguments ?? "L").Substring(1);
		switch (words[0]) {
			// Only public instance methods declared by the script's own class qualify; SendMessage
			// then calls that name on every MonoBehaviour of the object. An unmet guard falls to
			// default, which returns without playing a frame.
			case "click" when script?.GetType().GetMethod(arg, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) != null:
				script.gameObject.SendMessage(arg);
				break;
			case "key" when Enum.TryParse(arg, out KeyCode key):
				// keysUp is emptied at the end of each engine frame, so the key is seen only in
				// the Frame(0) below.
				Engine.keysUp.Add(key);
				break;
			case "level" when Application.loadedLevelName == "MadLevel" && MadLevel.activeConfiguration.FindLevelByName(arg) != null:
				MadLevel.LoadLevelByName(arg);
				break;
			case "touch" when script is gameplay && arg == "animal":
				// Uses the current level's number: arguments "L5" sends the collider of "animal 5"
				// to the pickup zone.
				Find("pickup zone").SendMessage("OnTriggerEnter", Find("animal " + level).GetComponent<Collider>());
				break;
			case "touch" when script is gameplay && arg == "zone":
				Find("truck").SendMessage("OnTriggerEnter", Find("parking " + level).GetComponent<Collider>());
				break;
			case "wait" when float.TryParse(arg, CultureInfo.InvariantCulture, out var seconds):
				// A zero or negative wait plays no frame here; invariant culture makes "1.75"
				// parse the same on any machine.
				for (; seconds > 0; seconds -= FrameLength)
					Frame(Math.Min(FrameLength, seconds));
				break;
			default:
				return $"cannot '{command}' on this screen";
		}
		Frame(0);
		return Show();
	}

	/// <summary>
	/// Turns the +Z axis by the rotation and gives its heading in degrees from +Z toward +X:
	/// identity gives 0, facing +X gives 90, facing -X gives -90.
	/// </summary>
	public static float Yaw(Transform t) {
		var forward = Vector3.Transform(Vector3.UnitZ, t.rotation);
		return MathF.Atan2(forward.X, forward.Z) * 180 / MathF.PI;
	}

	// What the screen shows: the scene, shown canvases, active objects, texts and animations.
	public string Show() {
		var live = Engine.objects.Where(o => o.activeSelf).ToList();
		var shown = $"scene {Application.loadedLevel} {Application.loadedLevelName}{(script is gameplay ? " " + MadLevel.arguments : "")}, {Screen.orientation}, time scale {Time.timeScale}"
			+ "\nshown: " + string.Join(", ", live.Where(o => o.GetComponent<Canvas>()?.enabled == true).Select(o => o.name))
			+ "\nactive: " + string.Join(", ", live.Select(o => o.name))
			+ string.Concat(live.Select(o => o.GetComponent<Text>()).Where(t => t != null).Select(t => $"\n{t.gameObject.name}: {t.text}"))
			+ string.Concat(live.Select(o => o.GetComponent<Animation>()).Where(a => a?.clip != null).Select(a => $"\n{a.gameObject.name} plays {a.clip} at {a.transform.position}"));
		if (script is gameplay game)
			shown += $"\ntruck at {game.plyr.transform.position} turned {Yaw(game.plyr.transform):0.##}, driving {(game.plyr.GetComponent<VehicleControl>().enabled ? "on" : "off")}, {game.plyr.rigidbody.constraints}";
		if (Application.loadedLevelName == "MadLevel")
			shown += "\nlevels: " + string.Join(", ", MadLevel.activeConfiguration.levels.Where(l => l.type == MadLevel.Type.Level)
				.Select(l => l.name + (MadLevelProfile.IsCompleted(l.name) ? " (completed)" : "")));
		return shown;
	}
}
