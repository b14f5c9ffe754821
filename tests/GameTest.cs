using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts from an empty scene and the game's static state as it was at load; the console
// (Debug.Log, audio:, android: lines) goes to `output`.
public abstract class GameTest : IDisposable
{
	static readonly (FieldInfo field, object value)[] initial = typeof (GameData).Assembly.GetTypes ()
		.SelectMany (t => t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where (f => !f.IsLiteral && !f.IsInitOnly && !f.FieldType.ContainsGenericParameters)
		.Select (f => (f, f.GetValue (null))).ToArray ();
	static readonly TextWriter console = Console.Out;
	protected readonly StringWriter output = new StringWriter ();

	protected GameTest ()
	{
		Host.Reset ();
		foreach (var (field, value) in initial) field.SetValue (null, value);
		DOTween.timeScale = 1;
		UnityEngine.Random.InitState (7);
		Console.SetOut (output);
	}

	public void Dispose ()
	{
		Host.Reset ();
		Console.SetOut (console);
	}

	protected static void Run (params string[] commands)
	{
		foreach (string c in commands) Program.Execute (c);
	}

	// Places the ball on a live item, as steering there would, and lets the game take it.
	protected static void PickUp (string item = "ScoreItem(Clone)")
	{
		WaitFor (() => Live (item) != null);
		Find<PlayerController> ().transform.position = Live (item).transform.position + Vector3.up * 0.06f;
		Host.Run (0.1f);
	}

	protected static void PickUps (int count)
	{
		for (int i = 0; i < count; i++) PickUp ();
	}

	static GameObject Live (string item) => Named (item).FirstOrDefault (o => !o.GetComponent<BonusItemHandler> ().isHitted);

	protected static void WaitFor (Func<bool> condition, float seconds = 15)
	{
		for (float t = 0; !condition (); t += Host.FrameTime) {
			Assert.True (t < seconds, "waited too long");
			Host.Frame ();
		}
	}

	// A mono WAV at 24 kHz: for each part, its seconds of silence or of a loud low rumble (30 Hz and 131 Hz).
	protected static string Wav (params (float seconds, bool loud)[] parts)
	{
		string path = Path.Combine (Path.GetTempPath (), Guid.NewGuid () + ".wav");
		using (var writer = new NAudio.Wave.WaveFileWriter (path, NAudio.Wave.WaveFormat.CreateIeeeFloatWaveFormat (24000, 1))) {
			int i = 0;
			foreach (var (seconds, loud) in parts)
				for (int end = i + (int)(seconds * 24000); i < end; i++)
					writer.WriteSample (loud ? 0.4f * (MathF.Sin (2 * MathF.PI * 30 * i / 24000f) + MathF.Sin (2 * MathF.PI * 131 * i / 24000f)) : 0);
		}
		return path;
	}

	protected static object Detector (string field) => typeof (TakeOffDetector).GetField (field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue (Find<TakeOffDetector> ());

	protected static T Find<T> () => Host.Objects.Select (o => o.GetComponent<T> ()).First (c => c != null);
	protected static GameObject[] Named (string name) => Host.Objects.Where (o => o.activeSelf && o.name == name).ToArray ();
	protected static string Text (string name) => Named (name).Single ().GetComponent<GUIText> ().text;
}
