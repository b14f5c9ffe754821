// The host's part that Unity's editor, scene and prefab files would do: builds the scene in code,
// then runs the player loop from commands typed on standard input, one a line (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Set by Build and read by the send command, so Execute must not get a send line before Build
	/// has run.
	/// </summary>
	static GameObject playScene;

	public static void Main (string[] args)
	{
		// Any argument equal to "android" switches the platform, and other arguments are ignored.
		Build (args.Contains ("android"));
		// Reads until standard input closes and runs each line at once. Of the commands, only wait
		// advances time, so input set by other lines takes effect in the frames of the next wait.
		for (string line; (line = Console.ReadLine ()) != null;) Execute (line);
	}

	// Builds the scene and loads it (one frame: every Start runs). Returns the "PlayScene" object.
	public static GameObject Build (bool android)
	{
		// Set before any object exists, so every Start in the first frame sees this platform.
		Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;

		GameObject cameraObject = Make ("Main Camera", new Vector3 (0, 6, 0), Vector3.one);
		// Look reads Camera.main, which finds the camera by this tag.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.eulerAngles = new Vector3 (90, 0, 0);
		cameraObject.AddComponent<Camera> ();

		GameObject playerObject = Make ("Player", new Vector3 (0, 2.25f, 0), Vector3.one * 0.6f);
		Render (playerObject, "Material_player");
		playerObject.AddComponent<Rigidbody> ().drag = 3;
		playerObject.AddComponent<SphereCollider> ();
		PlayerController player = playerObject.AddComponent<PlayerController> ();
		player.bounceAudioClip = Clip ("bounceAudioClip");

		// The tile, wall and item templates are made inactive so they stay out of the player loop,
		// which only visits active objects; the game's scripts get them as prefabs.
		GameObject tile = Make ("Tile", Vector3.zero, new Vector3 (0.95f, 0.01f, 0.95f), false);
		Render (tile, "Material_tile");
		tile.AddComponent<BoxCollider> ();
		TileHandler tileHandler = tile.AddComponent<TileHandler> ();
		tileHandler.InactiveTexture = new Texture2D (1, 1) { name = "Inactive" };
		tileHandler.scoreAudioClip = new[] { Clip ("scoreAudioClip") };
		tileHandler.bonusAudioClip = Clip ("bonusAudioClip");
		tileHandler.enemyAudioClip = Clip ("enemyAudioClip");

		GameObject wall = Make ("Wall", Vector3.zero, Vector3.one, false);
		Render (wall, "Material_wall");
		wall.AddComponent<BoxCollider> ();

		GameObject ground = Make ("Ground", new Vector3 (0, -0.01f, 0), Vector3.one);
		// With the object at y = -0.01 and a box 0.02 high, the top of the ground lies at -0.01 +
		// 0.01 = 0.
		ground.AddComponent<BoxCollider> ().size = new Vector3 (10, 0.02f, 10);

		GameObject tileManagerObject = Make ("TileManager", Vector3.zero, Vector3.one);
		TileManager tileManager = tileManagerObject.AddComponent<TileManager> ();
		tileManager.tilePrefab = tile;

		// The order of these names fixes the indexes used below: 0 score, 1 left time, 2 high
		// score, 3 time-added message.
		GUIText[] texts = new[] { "text_score", "text_leftTime", "text_highScore", "timeAddedMsg" }
			.Select (n => Make (n, Vector3.zero, Vector3.one).AddComponent<GUIText> ()).ToArray ();

		SoundManager sound = Make ("SoundManager", Vector3.zero, Vector3.one).AddComponent<SoundManager> ();
		// Five background clips of 20 seconds each, that is 20 × 8000 = 160000 samples at 8000 Hz.
		sound.bgSoundClip = Enumerable.Range (0, 5).Select (i => Clip ("bgSoundClip" + i, 20)).ToArray ();
		// Fills every public AudioClip field of SoundManager with a one-second clip of zeros named
		// after the field. bgSoundClip is an array, not an AudioClip, so the filter leaves the
		// clips set above in place.
		foreach (var field in typeof (SoundManager).GetFields ().Where (f => f.FieldType == typeof (AudioClip)))
			field.SetValue (sound, Clip (field.Name));

		Make ("Rotator", new Vector3 (-3, 1, 3), Vector3.one).AddComponent<Rotator> ();
		Make ("WindZone", new Vector3 (4, 1.6f, -2), Vector3.one).AddComponent<WindZoneHandler> ();
		GameObject glow = Make ("Glow", new Vector3 (0, -0.5f, 0), new Vector3 (6, 0.01f, 6));
		Render (glow, "Material_glow");
		glow.AddComponent<GlowShaderHandler> ();
		Make ("Particles", new Vector3 (0, 1, 0), Vector3.one).AddComponent<ParticleController> ();

		PlaySceneController scene = Make ("PlayScene", Vector3.zero, Vector3.one).AddComponent<PlaySceneController> ();
		scene.takeOffDetector = Make ("TakeOffDetector", Vector3.zero, Vector3.one).AddComponent<TakeOffDetector> ();
		scene.player = player;
		scene.timeOverController = Make ("TimeOver", Vector3.zero, Vector3.one).AddComponent<TimeOverController> ();
		scene.camera = cameraObject.AddComponent<CameraController> ();
		scene.tileManager = tileManager;
		scene.soundManager = sound;
		scene.tilePrefab = tile;
		scene.wallPrefab = wall;
		scene.basicScoreItemPrefab = Item ("ScoreItem");
		scene.BonusItemPrefab = Item ("BonusItem");
		scene.enemyItemPrefab = Item ("EnemyItem");
		scene.takeOffSky = Sky ("TakeOffSky", new Vector3 (0, 118, 20), new Vector3 (60, 40, 1));
		scene.takeOffSkyTop = Sky ("TakeOffSkyTop", new Vector3 (0, 140, 0), new Vector3 (60, 1, 60));
		scene.takeOffSkyLineA = Sky ("TakeOffSkyLineA", new Vector3 (-4, 118, 10), new Vector3 (0.1f, 30, 0.1f));
		scene.takeOffSkyLineB = Sky ("TakeOffSkyLineB", new Vector3 (4, 118, 10), new Vector3 (0.1f, 30, 0.1f));
		scene.ground = ground;
		// Only the tile light starts lit; the two take-off lights start at intensity 0.
		scene.pointLiightForTile = Light ("PointLightForTile", 1.5f);
		scene.pointLiightForTakeOff_1 = Light ("PointLightForTakeOff_1", 0);
		scene.pointLiightForTakeOff_2 = Light ("PointLightForTakeOff_2", 0);
		scene.topLightTexture = Make ("TopLight", Vector3.zero, Vector3.one).AddComponent<GUITexture> ();
		scene.text_score = texts[0];
		scene.text_leftTime = texts[1];
		scene.text_highScore = texts[2];
		scene.timeAddedMsg = texts[3];

		// Stored before the frame, so a send command can reach the scene as soon as Build returns.
		playScene = scene.gameObject;
		Host.Frame ();
		return playScene;
	}

	static GameObject Make (string name, Vector3 position, Vector3 scale, bool active = true)
	{
		GameObject o = new GameObject (name);
		o.SetActive (active);
		o.transform.position = position;
		o.transform.localScale = scale;
		return o;
	}

	static void Render (GameObject o, string material)
	{
		o.AddComponent<Renderer> ().sharedMaterial = new Material { name = material };
	}

	static AudioClip Clip (string name, int seconds = 1)
	{
		// Mono clip at 8000 samples a second, so the default of one second gives 8000 samples.
		return AudioClip.Create (name, seconds * 8000, 1, 8000, false);
	}

	// An inactive item template, tagged as PlayerController expects.
	static GameObject Item (string tag)
	{
		// The tag doubles as the object name and the material name, so "ScoreItem" gives the
		// material "Material_ScoreItem".
		GameObject item = Make (tag, Vector3.zero, Vector3.one * 0.4f, false);
		item.tag = tag;
		Render (item, "Material_" + tag);
		// A trigger collider, so the player passes through items instead of bouncing off them.
		item.AddComponent<SphereCollider> ().isTrigger = true;
		item.AddComponent<BonusItemHandler> ();
		return item;
	}

	static GameObject Sky (string name, Vector3 position, Vector3 scale)
	{
		GameObject sky = Make (name, position, scale);
		Render (sky, "Material_" + name);
		return sky;
	}

	static Light Light (string name, float intensity)
	{
		Light light = Make (name, new Vector3 (0, 4, 0), Vector3.one).AddComponent<Light> ();
		light.intensity = intensity;
		return light;
	}

	static float ParseFloat (string s)
	{
		// InvariantCulture makes "0.5" parse the same under any locale. A malformed number throws
		// FormatException, which nothing catches, so it ends Main.
		return float.Parse (s, CultureInfo.InvariantCulture);
	}

	static string Format (float f)
	{
		// Two decimals with a point, so 1.234 gives "1.23".
		return f.ToString ("F2", CultureInfo.InvariantCulture);
	}

	static string Format (Vector3 v)
	{
		return Format (v.x) + " " + Format (v.y) + " " + Format (v.z);
	}

	public static void Execute (string line)
	{
		// RemoveEmptyEntries allows extra spaces. A blank line gives no words, so FirstOrDefault
		// is null and the null case does nothing. A command with too few words throws
		// IndexOutOfRangeException.
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault ()) {
		// "wait 1" runs Math.Round(1 / (1/30)) = 30 frames of 1/30 s.
		case "wait": Host.Run (ParseFloat (words[1])); break;
		// The z part of the acceleration is always -1; only x and y come from the command.
		case "tilt": Input.acceleration = new Vector3 (ParseFloat (words[1]), ParseFloat (words[2]), -1); break;
		case "keys": Input.SetAxis ("Horizontal", ParseFloat (words[1])); Input.SetAxis ("Vertical", ParseFloat (words[2])); break;
		case "escape": Input.ReleaseKey (KeyCode.Escape); break;
		case "click": Input.Click (ParseFloat (words[1]), ParseFloat (words[2])); break;
		// Takes the path from the raw line rather than from words, so a path keeps its inner
		// spaces.
		case "mic": Microphone.UseFile (line.Substring (4).Trim ()); break;
		// "send NAME A B" calls NAME on the PlayScene object with "A B" as one string argument, or
		// with null when no words follow the name.
		case "send": playScene.SendMessage (words[1], words.Length > 2 ? string.Join (" ", words.Skip (2)) : null); break;
		case "look": Look (); break;
		case null: break;
		default: Console.WriteLine ("unknown command: " + line); break;
		}
	}

	static void Look ()
	{
		Console.WriteLine ("time " + Format (Host.time));
		Console.WriteLine ("camera " + Format (Camera.main.transform.position));
		// Two passes over the active objects: first those with an enabled renderer, then texts and
		// lights, so the output is grouped by kind. The texture column shows "-" when the material
		// or its texture is null.
		foreach (GameObject o in Host.Objects.Where (o => o.activeSelf)) {
			Renderer r = o.renderer;
			if (r && r.enabled)
				Console.WriteLine ("object " + o.name + " " + Format (o.transform.position) + " scale " + Format (o.transform.localScale) + " texture " + (r.sharedMaterial?.mainTexture?.name ?? "-"));
		}
		foreach (GameObject o in Host.Objects.Where (o => o.activeSelf)) {
			GUIText t = o.GetComponent<GUIText> ();
			if (t && t.enabled) Console.WriteLine ("text " + o.name + " " + t.text);
			Light l = o.GetComponent<Light> ();
			if (l) Console.WriteLine ("light " + o.name + " " + Format (l.intensity));
		}
		// Host.Gui holds only what OnGUI drew in the last frame, since Host.Frame clears it before
		// the OnGUI calls.
		foreach (var g in Host.Gui) Console.WriteLine ("gui " + g.kind + " " + Format (g.rect.x) + " " + Format (g.rect.y) + " " + Format (g.rect.width) + " " + Format (g.rect.height));
		// A blank line ends each look report.
		Console.WriteLine ();
	}
}
