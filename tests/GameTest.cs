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

	protected static T Find<T> () => Host.Objects.Select (o => o.GetComponent<T> ()).First (c => c != null);
	protected static GameObject[] Named (string name) => Host.Objects.Where (o => o.activeSelf && o.name == name).ToArray ();
	protected static string Text (string name) => Named (name).Single ().GetComponent<GUIText> ().text;
}
