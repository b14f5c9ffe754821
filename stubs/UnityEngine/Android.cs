// Stand-in for the Unity engine's Android bridge (AndroidJavaClass, AndroidJavaObject,
// AndroidJavaRunnable). The host app is not part of this project: its "currentActivity" prints
// "android: METHOD ARG..." for each call and runs the runnable that runOnUiThread is given.
using System;
using System.Linq;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable ();

	public class AndroidJavaObject : IDisposable
	{
		public void Call (string methodName, params object[] args)
		{
			Console.WriteLine (string.Join (" ", new object[] { "android:", methodName }.Concat (args.Where (a => !(a is Delegate)))));
			if (methodName == "runOnUiThread") ((AndroidJavaRunnable)args[0]) ();
		}

		public T GetStatic<T> (string fieldName) where T : AndroidJavaObject, new() => new T ();

		public void Dispose () { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) { }
	}
}
