// The start: does the engine host's part for the game's scripts, and no more. It makes the objects of each level (engine
// scenes are not written) with blank art, turns the commands on standard input into input and frames of the engine
// stand-in, and prints the screen as text.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program {
	public static void Main(string[] args) {
		// The level defaults to "menu" and a second argument seeds the random numbers. The first
		// "wait 1" runs one frame, so the scripts get Awake and Start before any command is read.
		// The output of each command is printed as it comes.
		Start(args.Length > 0 ? args[0] : "menu");
		if (args.Length > 1) Run("seed " + args[1]);
		Run("wait 1");
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.Write(Run(line));
		}
	}

	// The objects that the menu level keeps alive, the art that the scripts load, then the level.
	public static void Start(string level) {
		// Start can be called more than once in a process (the tests do so), so the objects and
		// queues from the previous run are dropped first.
		Engine.Reset();
		// Engine.Frame calls this hook with the new name whenever Application.LoadLevel has asked
		// for another level.
		Engine.buildLevel = Build;
		// Both objects are marked kept, so they outlive every level change; the other objects
		// Build makes are removed when the level changes.
		Object.DontDestroyOnLoad(new GameObject("availableMonsters").AddComponent<AvailableMonstersScript>().gameObject);
		Object.DontDestroyOnLoad(new GameObject("gameMusic").AddComponent<AudioSource>().gameObject);
		// There is one on and one off texture for each monster id from 1 to 78, under the paths
		// "monsters/TexOn_<id>" and "monsters/TexOff_<id>".
		for (int i = 1; i <= 78; i++) {
			Resources.assets["monsters/TexOn_" + i] = new Texture { name = "TexOn_" + i };
			Resources.assets["monsters/TexOff_" + i] = new Texture { name = "TexOff_" + i };
		}
		// miniGui is taken out of the scene, so only its clones show, as "miniGui(Clone)".
		var mini = Asset(new GameObject("miniGui"));
		mini.AddComponent<GUITexture>();
		mini.transform.position = new Vector3(0.05f, 0.9f, 0);
		Resources.assets["minis/miniGui"] = mini;
		Engine.level = level;
		Build(level);
	}

	static void Build(string level) {
		// Any other level name, such as "menu", builds nothing, and leaves only the kept objects.
		if (level == "game") {
			var game = Wire<GameScript>(new GameObject("game"));
			// Each of these gets a GUITexture. The opportunity objects show greenTick; the rest
			// show a texture named after the object, so Show prints lines such as "guiTexture
			// scoreLabel scoreLabel".
			foreach (var o in new[] { game.opportunity_1, game.opportunity_2, game.opportunity_3, game.guiCountBack, game.arrowLeft, game.arrowRight, game.peanaMonsters, game.scoreLabel, game.pergamino, game.tituloScore, game.tituloMBCatched, game.darkFilter, game.cartelGanador, game.cartelPerdedor }) {
				o.AddComponent<GUITexture>().texture = o.name.StartsWith("opportunity") ? game.greenTick : new Texture { name = o.name };
			}
			foreach (var o in new[] { game.arrowLeft, game.arrowRight, game.darkFilter, game.tituloScore, game.tituloMBCatched, game.cartelGanador, game.cartelPerdedor }) {
				o.active = false;
			}
			game.numScore.AddComponent<GUIText>().text = "0";
			game.ranking.AddComponent<RankingScript>();
			// The prefab's collider radius is 0.2 and the hand's is 0.3, so an item triggers the
			// hand once their centres are at most 0.5 apart.
			Asset(game.itemPrefab).AddComponent<MonsterScript>();
			game.itemPrefab.AddComponent<Renderer>().material = new Material { name = "itemMaterial" };
			game.itemPrefab.AddComponent<SphereCollider>().radius = 0.2f;
			var hand = Wire<HandScript>(new GameObject("hand"));
			// Wire fills only GameObject, AudioSource, GUISkin and art fields, so the link to the
			// game script is set by hand.
			hand.gameScript = game;
			Asset(hand.goodEffect);
			Asset(hand.badEffect);
			hand.gameObject.AddComponent<Rigidbody>();
			hand.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
			hand.transform.position = new Vector3(0, -1.5f, 0);
		}
		else if (level == "highScores") {
			Wire<HighScoresScript>(new GameObject("highScores")).ranking.AddComponent<RankingScript>();
		}
		else if (level == "login") {
			var login = Wire<Login2Script>(new GameObject("login"));
			login.errorPanel.AddComponent<GUITexture>().texture = new Texture { name = "errorPanel" };
			login.errorPanel.active = false;
		}
		else if (level == "drag") {
			var obj = new GameObject("obj");
			obj.AddComponent<SphereCollider>();
			obj.AddComponent<TouchDrag>().obj = obj;
		}
	}

	// Adds the script and fills its public fields: objects named after the field (the one of that name if there is one),
	// audio sources on the same object, and blank art.
	static T Wire<T>(GameObject o) where T : MonoBehaviour, new() {
		T script = o.AddComponent<T>();
		// DeclaredOnly leaves out inherited public fields. Fields of any other type keep their
		// default value.
		foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
			if (f.FieldType == typeof(GameObject)) {
				// A field whose name matches an active object gets that object, so scripts that
				// name the same object share it.
				f.SetValue(script, GameObject.Find(f.Name) ?? new GameObject(f.Name));
			}
			else if (f.FieldType == typeof(AudioSource)) {
				f.SetValue(script, o.AddComponent<AudioSource>());
			}
			else if (f.FieldType == typeof(GUISkin)) {
				// customStyles gets two entries instead of the empty array a new skin starts with.
				f.SetValue(script, new GUISkin { name = f.Name, customStyles = new[] { new GUIStyle(), new GUIStyle() } });
			}
			else if (f.FieldType == typeof(Texture) || f.FieldType == typeof(Material) || f.FieldType == typeof(Font)) {
				var art = (Object)Activator.CreateInstance(f.FieldType);
				art.name = f.Name;
				f.SetValue(script, art);
			}
		}
		return script;
	}

	// A prefab: kept out of the scene, to be instantiated.
	static GameObject Asset(GameObject o) {
		Engine.objects.Remove(o);
		return o;
	}

	public static string Run(string line) {
		// The line is split on single spaces. "type" takes Substring(5), which skips "type " and
		// keeps any spaces in the typed text.
		var w = line.Split(' ');
		switch (w[0]) {
			case "show":
				return Show();
			case "seed":
				UnityEngine.Random.InitState(int.Parse(w[1]));
				break;
			case "wait":
				Frames(int.Parse(w[1]));
				break;
			case "key":
				// The key stays held for the count of frames in w[2]; then Frames lets go of it.
				Input.keys.Add(Enum.Parse<KeyCode>(w[1]));
				Frames(int.Parse(w[2]));
				break;
			case "anykey":
				Input.anyKeyDown = true;
				Frames(1);
				break;
			case "tap":
				// A tap also counts as a key press for that one frame.
				GUI.tap = new Vector2(F(w[1]), F(w[2]));
				Input.anyKeyDown = true;
				Frames(1);
				break;
			case "type":
				GUI.typed = line.Substring(5);
				Frames(1);
				break;
			case "touch":
				Input.touches = new[] { new Touch { phase = Enum.Parse<TouchPhase>(w[1]), position = new Vector2(F(w[2]), F(w[3])) } };
				Frames(1);
				break;
			case "tilt":
				Input.acceleration = new Vector3(F(w[1]), 0, 0);
				Frames(int.Parse(w[2]));
				break;
			case "level":
				// This only asks for the change; the level is swapped at the end of the frame that
				// follows.
				Application.LoadLevel(w[1]);
				Frames(1);
				break;
			default:
				return "unknown command: " + line + "\n";
		}
		return "";
	}

	static float F(string s) {
		// The invariant culture makes "0.5" parse the same under any locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// Runs n frames with the input set, then lets go of it.
	static void Frames(int n) {
		for (int i = 0; i < n; i++) {
			Engine.Frame();
		}
		// The input is held through all n frames and cleared only afterwards. With n of 0, the
		// input is cleared without running a frame.
		Input.keys.Clear();
		Input.anyKeyDown = false;
		Input.touches = new Touch[0];
		Input.acceleration = new Vector3();
		GUI.tap = null;
		GUI.typed = null;
	}

	static string Show() {
		var s = new StringBuilder("level " + Engine.level + "\n");
		// Only the GUI calls recorded by the last frame's OnGUI pass are listed.
		foreach (var d in GUI.drawn) {
			s.Append("gui " + d + "\n");
		}
		foreach (var o in Engine.objects.Where(o => o.active)) {
			var texture = o.GetComponent<GUITexture>();
			var text = o.GetComponent<GUIText>();
			var renderer = o.GetComponent<Renderer>();
			if (texture) s.Append("guiTexture " + o.name + " " + texture.texture?.name + " " + o.transform.position + "\n");
			if (text) s.Append("guiText " + o.name + " " + text.text + "\n");
			if (renderer || o.GetComponent<Collider>()) {
				// The tag is shown unless the object is Untagged. With no renderer, both material
				// fields are empty, which gives lines such as "object obj   (0.90, 0.00, 0.00)".
				s.Append("object " + (o.tag == "Untagged" ? o.name : o.tag) + " " + renderer?.material.name + " " + renderer?.material.mainTexture?.name + " " + o.transform.position + "\n");
			}
		}
		return s.ToString();
	}
}
