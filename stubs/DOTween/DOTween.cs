// Small working replacement of DOTween (namespace DG.Tweening): only the members the game's scripts
// call. Tweens run on a "[DOTween]" object's Update, each frame by Time.deltaTime x DOTween.timeScale,
// with delay, ease, yoyo loops, OnStart (when the delay ends) and OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { OutQuad, Linear, InSine, OutSine, OutQuart, OutExpo, InBack, OutBack, InOutElastic }

	public enum LoopType { Yoyo }

	public class Tween
	{
		internal object target;
		internal float duration, delay, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1;
		internal bool started;
		internal Action startup, onStart, onComplete;
		internal Action<float> apply;
	}

	public class Tweener : Tween
	{
		public Tweener SetEase (Ease ease) { this.ease = ease; return this; }
		public Tweener SetDelay (float delay) { this.delay = delay; return this; }
		/// <summary>
		/// loopType is ignored, so every looped tween goes back and forth. DOTween also offers
		/// Restart and Incremental loops. A loop count of -1 repeats forever, as in DOTween.
		/// </summary>
		public Tweener SetLoops (int loops, LoopType loopType) { this.loops = loops; return this; }
		public Tweener OnStart (Action action) { onStart = action; return this; }
		public Tweener OnComplete (Action action) { onComplete = action; return this; }

		// Advances by dt; true once the tween is done.
		internal bool Advance (float dt)
		{
			elapsed += dt;
			if (elapsed < delay) return false;
			if (!started) {
				started = true;
				startup?.Invoke ();
				onStart?.Invoke ();
			}
			float t = elapsed - delay;
			bool done = loops >= 0 && t >= duration * loops;
			if (done || duration <= 0) {
				apply (loops % 2 == 0 && duration > 0 ? 0 : 1);
				return true;
			}
			int cycle = (int)(t / duration);
			float p = t / duration - cycle;
			apply (Eased (cycle % 2 == 1 ? 1 - p : p));
			return false;
		}

		float Eased (float t)
		{
			const float back = 1.70158f;
			switch (ease) {
			case Ease.Linear: return t;
			case Ease.InSine: return 1 - Mathf.Cos (t * Mathf.PI / 2);
			case Ease.OutSine: return Mathf.Sin (t * Mathf.PI / 2);
			case Ease.OutQuart: return 1 - Mathf.Pow (1 - t, 4);
			case Ease.OutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow (2, -10 * t);
			case Ease.InBack: return t * t * ((back + 1) * t - back);
			case Ease.OutBack: return 1 + (t - 1) * (t - 1) * ((back + 1) * (t - 1) + back);
			case Ease.InOutElastic:
				if (t <= 0 || t >= 1) return t;
				float s = Mathf.Sin ((20 * t - 11.125f) * (2 * Mathf.PI / 4.5f));
				return t < 0.5f ? -Mathf.Pow (2, 20 * t - 10) * s / 2 : Mathf.Pow (2, -20 * t + 10) * s / 2 + 1;
			default: return 1 - (1 - t) * (1 - t);
			}
		}
	}

	public static class DOTween
	{
		public static float timeScale = 1;
		static Runner runner;

		public static Tweener To (Func<Color> getter, Action<Color> setter, Color endValue, float duration) =>
			Make<Color> (getter.Target, getter, setter, endValue, duration, Color.LerpUnclamped);

		// A tween from the value the getter gives when the delay ends (or from `from`, set at once) to the end value.
		internal static Tweener Make<T> (object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, bool isFrom = false, T from = default)
		{
			T start = from;
			Tweener tween = new Tweener { target = target, duration = duration };
			if (isFrom) setter (from);
			else tween.startup = () => start = getter ();
			tween.apply = t => setter (lerp (start, endValue, t));
			if (!runner) runner = new GameObject ("[DOTween]").AddComponent<Runner> ();
			runner.tweens.Add (tween);
			return tween;
		}

		internal static int Kill (object target) => runner ? runner.tweens.RemoveAll (t => Equals (t.target, target)) : 0;

		class Runner : MonoBehaviour
		{
			internal readonly List<Tweener> tweens = new List<Tweener> ();

			void Update ()
			{
				foreach (Tweener tween in tweens.ToList ()) {
					if (!tweens.Contains (tween)) continue;
					if (tween.target is UnityEngine.Object o && !o) {
						tweens.Remove (tween);
					} else if (tween.Advance (Time.deltaTime * timeScale)) {
						tweens.Remove (tween);
						tween.onComplete?.Invoke ();
					}
				}
			}
		}
	}

	public static class ShortcutExtensions
	{
		static float Lerp (float a, float b, float t) => a + (b - a) * t;

		static Tweener Move (Transform t, Vector3 end, float duration, bool isFrom = false) =>
			DOTween.Make<Vector3> (t, () => t.position, v => t.position = v, isFrom ? t.position : end, duration, Vector3.LerpUnclamped, isFrom, end);

		static Tweener Axis (Transform t, Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration) =>
			DOTween.Make<float> (t, () => Get (get (), axis), v => { Vector3 x = get (); Set (ref x, axis, v); set (x); }, end, duration, Lerp);

		// Euler angles, each axis the short way round.
		static Tweener Rotate (Transform t, Vector3 end, float duration, bool isFrom = false)
		{
			Vector3 to = isFrom ? t.eulerAngles : end;
			return DOTween.Make<Vector3> (t, () => t.eulerAngles, v => t.eulerAngles = v, to, duration, (a, b, p) => {
				Vector3 d = b - a;
				for (int i = 0; i < 3; i++) Set (ref d, i, (Get (d, i) % 360 + 540) % 360 - 180);
				return a + d * p;
			}, isFrom, end);
		}

		static float Get (Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		static void Set (ref Vector3 v, int axis, float value)
		{
			if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value;
		}

		/// <summary>
		/// snapping is ignored here, while in DOTween true rounds the tweened values to whole
		/// numbers.
		/// </summary>
		public static Tweener DOMove (this Transform t, Vector3 endValue, float duration, bool snapping = false) => Move (t, endValue, duration);
		public static Tweener DOMoveFrom (this Transform t, Vector3 fromValue, float duration, bool snapping = false) => Move (t, fromValue, duration, true);
		/// <summary>
		/// Tweens the world position here, whereas DOTween's DOLocalMove tweens localPosition.
		/// </summary>
		public static Tweener DOLocalMove (this Transform t, Vector3 endValue, float duration) => Move (t, endValue, duration);
		public static Tweener DOMoveY (this Transform t, float endValue, float duration) => Axis (t, () => t.position, v => t.position = v, 1, endValue, duration);
		/// <summary>
		/// Moves the world position's y, whereas DOTween tweens localPosition.y.
		/// </summary>
		public static Tweener DOLocalMoveY (this Transform t, float endValue, float duration) => t.DOMoveY (endValue, duration);
		public static Tweener DOScale (this Transform t, Vector3 endValue, float duration) =>
			DOTween.Make<Vector3> (t, () => t.localScale, v => t.localScale = v, endValue, duration, Vector3.LerpUnclamped);
		public static Tweener DOScaleX (this Transform t, float endValue, float duration) => Axis (t, () => t.localScale, v => t.localScale = v, 0, endValue, duration);
		public static Tweener DOScaleY (this Transform t, float endValue, float duration) => Axis (t, () => t.localScale, v => t.localScale = v, 1, endValue, duration);
		public static Tweener DOScaleZ (this Transform t, float endValue, float duration) => Axis (t, () => t.localScale, v => t.localScale = v, 2, endValue, duration);
		/// <summary>
		/// mode is a bool here and is ignored. DOTween takes a RotateMode, whose default Fast also
		/// turns the short way, as Rotate does.
		/// </summary>
		public static Tweener DORotate (this Transform t, Vector3 endValue, float duration, bool mode = false) => Rotate (t, endValue, duration);
		public static Tweener DORotateFrom (this Transform t, Vector3 fromValue, float duration, bool mode = false) => Rotate (t, fromValue, duration, true);
		/// <summary>
		/// Tweens the world eulerAngles here, whereas DOTween's DOLocalRotate tweens the local
		/// rotation.
		/// </summary>
		public static Tweener DOLocalRotate (this Transform t, Vector3 endValue, float duration) => Rotate (t, endValue, duration);

		public static Tweener DOColor (this Material m, Color endValue, float duration) =>
			DOTween.Make<Color> (m, () => m.color, c => m.color = c, endValue, duration, Color.LerpUnclamped);
		public static Tweener DOColorFrom (this Material m, Color fromValue, float duration) =>
			DOTween.Make<Color> (m, () => m.color, c => m.color = c, m.color, duration, Color.LerpUnclamped, true, fromValue);
		public static Tweener DOIntensity (this Light l, float endValue, float duration) =>
			DOTween.Make<float> (l, () => l.intensity, v => l.intensity = v, endValue, duration, Lerp);

		// Stops the target's tweens where they stand.
		public static int DOKill (this Transform t) => DOTween.Kill (t);
	}
}
