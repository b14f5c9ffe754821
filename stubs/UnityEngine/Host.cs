// Stand-in for the Unity engine's player loop and the device state it reads (Time, Input, Screen,
// Application). Host is what the engine's host does: it runs frames of 1/30 s and lets a host program
// (the example, the tests) set the input, click, and clear the scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		public const float FrameTime = 1f / 30f;
		public const float FixedStep = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<(MonoBehaviour target, string method, float due, long order)> invokes = new List<(MonoBehaviour, string, float, long)> ();
		internal static bool inFixedUpdate;
		static long invokeCount;
		static float fixedTime;

		// Unscaled seconds since the start: audio and the microphone run on this clock.
		public static float time { get; private set; }
		public static IReadOnlyList<GameObject> Objects => objects.ToList ();
		// What OnGUI drew in the last frame, in screen pixels from the top left.
		public static readonly List<(string kind, Rect rect)> Gui = new List<(string, Rect)> ();

		internal static IEnumerable<T> All<T> () => objects.Where (o => o.activeSelf).SelectMany (o => o.components.OfType<T> ()).ToList ();

		internal static void Schedule (MonoBehaviour target, string method, float delay)
		{
			invokes.Add ((target, method, Time.time + delay, invokeCount++));
		}

		public static void Run (float seconds)
		{
			for (int i = 0, n = (int)Math.Round (seconds / FrameTime); i < n; i++) Frame ();
		}

		public static void Frame ()
		{
			time += FrameTime;
			Time.frameDelta = FrameTime * Time.timeScale;
			Time.time += Time.frameDelta;
			Input.NextFrame ();

			foreach (MonoBehaviour mb in Behaviours ().Where (b => !b.started)) {
				if (!Live (mb)) continue;
				mb.started = true;
				mb.Call ("Start");
			}

			for (fixedTime += Time.frameDelta; fixedTime >= FixedStep - 1e-5f; fixedTime -= FixedStep) {
				inFixedUpdate = true;
				Each ("FixedUpdate");
				Physics.Step (FixedStep);
				inFixedUpdate = false;
			}

			Each ("Update");

			foreach (var due in invokes.Where (i => i.due <= Time.time).OrderBy (i => i.due).ThenBy (i => i.order).ToList ()) {
				if (!invokes.Remove (due)) continue;
				if (due.target) due.target.Call (due.method);
			}

			foreach (MonoBehaviour mb in Behaviours ().Where (b => b.started && b.renderer && b.renderer.enabled))
				if (Live (mb)) mb.Call ("OnWillRenderObject");

			Gui.Clear ();
			foreach (MonoBehaviour mb in Behaviours ().Where (b => b.started)) {
				GUI.matrix = Matrix4x4.identity;
				if (Live (mb)) mb.Call ("OnGUI");
			}
		}

		static List<MonoBehaviour> Behaviours () => All<MonoBehaviour> ().Where (b => b.enabled).ToList ();
		static bool Live (MonoBehaviour mb) => mb && mb.enabled && mb.gameObject.activeSelf;

		static void Each (string method)
		{
			foreach (MonoBehaviour mb in Behaviours ().Where (b => b.started))
				if (Live (mb)) mb.Call (method);
		}

		// Clears the scene (each object's OnDisable runs) and every piece of engine state.
		public static void Reset ()
		{
			foreach (GameObject o in objects.ToList ()) Object.Destroy (o);
			invokes.Clear ();
			Gui.Clear ();
			time = Time.time = fixedTime = 0;
			Time.timeScale = 1;
			Input.Reset ();
			Microphone.UseFile (null);
			Microphone.End (null);
			Application.platform = RuntimePlatform.LinuxPlayer;
		}
	}

	public static class Time
	{
		internal static float frameDelta;
		public static float timeScale = 1;
		public static float time { get; internal set; }
		// Inside FixedUpdate this is the fixed step, as in Unity.
		public static float deltaTime => Host.inFixedUpdate ? Host.FixedStep : frameDelta;
	}

	public enum KeyCode { Escape }

	public enum TouchPhase { Began }

	public struct Touch
	{
		public TouchPhase phase;
		public int tapCount;
	}

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode> (), pendingKeysUp = new HashSet<KeyCode> ();
		static Vector2? pendingClick;

		public static Vector3 acceleration { get; set; }
		public static readonly List<Touch> touches = new List<Touch> ();
		// A click in this frame, in screen pixels from the top left.
		internal static Vector2? click { get; private set; }

		public static int touchCount => touches.Count;
		public static Touch GetTouch (int index) => touches[index];
		public static float GetAxis (string axisName) => axes.TryGetValue (axisName, out float v) ? v : 0;
		public static bool GetKeyUp (KeyCode key) => keysUp.Contains (key);

		// Host side: what the device reads from now on, or in the next frame.
		public static void SetAxis (string axisName, float value) { axes[axisName] = value; }
		public static void ReleaseKey (KeyCode key) { pendingKeysUp.Add (key); }
		public static void Click (float x, float y) { pendingClick = new Vector2 (x, y); }

		internal static void NextFrame ()
		{
			keysUp.Clear ();
			keysUp.UnionWith (pendingKeysUp);
			pendingKeysUp.Clear ();
			click = pendingClick;
			pendingClick = null;
		}

		internal static void Reset ()
		{
			axes.Clear ();
			touches.Clear ();
			pendingKeysUp.Clear ();
			pendingClick = null;
			NextFrame ();
			acceleration = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width { get; } = 1080;
		public static int height { get; } = 1920;
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
	}
}
