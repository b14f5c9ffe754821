// Stand-in for the Unity engine's scene objects: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour, Renderer, Material, Texture2D, Resources, Camera, Light, Debug. Only the members the
// game's scripts and host call. The scene is every GameObject made and not destroyed (Host.objects).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null and tests false.
		public static implicit operator bool (Object o) => o is not null && !o.destroyed;
		public static bool operator == (Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals (a, b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public override bool Equals (object o) => o is Object other ? this == other : o is null && !this;
		public override int GetHashCode () => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode (this);

		/// <summary>
		/// Destroy acts at once in this stub: a GameObject leaves Host.objects and compares equal
		/// to null straight away, whereas Unity defers destruction until the end of the current
		/// frame.
		/// </summary>
		public static void Destroy (Object o)
		{
			if (o is GameObject g) g.DestroyNow ();
			else if (o is Component c && c) c.gameObject.RemoveComponent (c);
		}

		// The clone is active, named "NAME(Clone)", with copies of the original's components.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be cloned here, so passing a component fails this cast; Unity
			// clones the component's whole object and returns the copy of that component.
			GameObject source = (GameObject)original;
			GameObject clone = new GameObject (source.name + "(Clone)") { tag = source.tag, activeSelf = false };
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where (c => !(c is Transform)))
				clone.Attach (c.CloneFor (clone));
			clone.SetActive (true);
			return clone;
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; }

		public GameObject (string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform ();
			Attach (transform);
			Host.objects.Add (this);
		}

		public Renderer renderer => GetComponent<Renderer> ();

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));

		public Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type, true);
			Attach (c);
			return c;
		}

		internal void Attach (Component c)
		{
			c.gameObject = this;
			components.Add (c);
			if (activeSelf && c is MonoBehaviour mb && mb.enabled) mb.Call ("OnEnable");
		}

		internal void RemoveComponent (Component c)
		{
			if (activeSelf && c is MonoBehaviour mb && mb.enabled) mb.Call ("OnDisable");
			components.Remove (c);
			c.destroyed = true;
		}

		internal void DestroyNow ()
		{
			if (destroyed) return;
			SetActive (false);
			destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			Host.objects.Remove (this);
		}

		public void SetActive (bool value)
		{
			if (activeSelf == value || destroyed) return;
			activeSelf = value;
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour> ().Where (b => b.enabled).ToList ())
				mb.Call (value ? "OnEnable" : "OnDisable");
		}

		// Calls the method (private too) on each MonoBehaviour of this object, as UnitySendMessage does.
		public void SendMessage (string methodName, object value = null)
		{
			// A method name that no behaviour has is skipped without a word here, whereas Unity's
			// SendMessage by default logs an error that the message had no receiver.
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour> ().ToList ())
				mb.Call (methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.GetComponent<Renderer> ();
		public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody> ();
		public Camera camera => gameObject.GetComponent<Camera> ();
		public T GetComponent<T> () => gameObject.GetComponent<T> ();

		internal virtual Component CloneFor (GameObject owner)
		{
			Component c = (Component)MemberwiseClone ();
			c.gameObject = owner;
			return c;
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 eulerAngles {
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler (value);
		}
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * Vector3.forward;

		public void Rotate (Vector3 eulers) { rotation = rotation * Quaternion.Euler (eulers); }
		public void LookAt (Vector3 worldPosition) { LookAt (worldPosition, Vector3.up); }
		public void LookAt (Vector3 worldPosition, Vector3 worldUp)
		{
			rotation = Quaternion.LookRotation (worldPosition - position, worldUp);
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled {
			get => _enabled;
			set {
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && gameObject != null && gameObject.activeSelf) mb.Call (value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]> ();

		internal override Component CloneFor (GameObject owner)
		{
			MonoBehaviour mb = (MonoBehaviour)base.CloneFor (owner);
			mb.started = false;
			return mb;
		}

		// Calls the named method, private too: with the argument where it takes one, else with none.
		internal void Call (string name, object arg = null)
		{
			Type type = GetType ();
			if (!methods.TryGetValue ((type, name), out MethodInfo[] found)) {
				found = type.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where (m => m.Name == name && m.GetParameters ().Length <= 1).OrderBy (m => m.GetParameters ().Length).ToArray ();
				methods[(type, name)] = found;
			}
			MethodInfo method = found.LastOrDefault (m => arg != null || m.GetParameters ().Length == 0);
			if (method == null) return;
			try {
				method.Invoke (this, method.GetParameters ().Length == 1 ? new[] { arg } : null);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
			}
		}

		public void Invoke (string methodName, float time) { Host.Schedule (this, methodName, time); }
		public void CancelInvoke (string methodName) { Host.invokes.RemoveAll (i => i.target == this && i.method == methodName); }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		Color[] pixels;
		/// <summary>
		/// Width and height are ignored and Apply does nothing in this stub; Unity keeps the size
		/// and uploads the set pixels to the GPU on Apply.
		/// </summary>
		public Texture2D (int width, int height) { }
		public void SetPixels (Color[] colors) { pixels = colors; }
		public void Apply () { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> ();

		public Material () { }
		public Material (Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			foreach (var c in source.colors) colors[c.Key] = c.Value;
		}

		public void SetColor (string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor (string propertyName) => colors.TryGetValue (propertyName, out Color c) ? c : default;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		bool instanced;

		public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }
		// The first use copies the shared material into this renderer's own "NAME (Instance)".
		public Material material {
			get {
				if (!instanced && shared != null) {
					shared = new Material (shared) { name = shared.name + " (Instance)" };
					instanced = true;
				}
				return shared;
			}
		}
		public Material[] materials => new[] { material };

		// A unit mesh, scaled.
		public Bounds bounds => new Bounds {
			center = transform.position,
			size = new Vector3 (Mathf.Abs (transform.localScale.x), Mathf.Abs (transform.localScale.y), Mathf.Abs (transform.localScale.z))
		};

		internal override Component CloneFor (GameObject owner)
		{
			Renderer r = (Renderer)base.CloneFor (owner);
			r.instanced = false;
			return r;
		}
	}

	public static class Resources
	{
		// One Texture2D per file of Resources/PATH beside the program, named by file, in name order.
		public static T[] LoadAll<T> (string path) where T : Object
		{
			string dir = Path.Combine (AppContext.BaseDirectory, "Resources", path);
			if (!Directory.Exists (dir)) return new T[0];
			// Every file becomes an empty Texture2D whatever T is, so any other T fails the cast;
			// Unity's LoadAll<T> returns only the assets of type T.
			return Directory.GetFiles (dir).OrderBy (f => f, StringComparer.Ordinal)
				.Select (f => (T)(Object)new Texture2D (0, 0) { name = Path.GetFileNameWithoutExtension (f) }).ToArray ();
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main => Host.All<Camera> ().FirstOrDefault (c => c.enabled && c.gameObject.tag == "MainCamera");

		// Perspective projection onto the Screen, in pixels from the bottom left; z is the depth.
		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 p = transform.rotation.inverse * (position - transform.position);
			float f = Screen.height * 0.5f / (float)Math.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3 (Screen.width * 0.5f + p.x * f / p.z, Screen.height * 0.5f + p.y * f / p.z, p.z);
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
	}
}
