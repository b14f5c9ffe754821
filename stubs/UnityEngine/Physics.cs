// Stand-in for the Unity engine's physics (Physics, Rigidbody, Collider, BoxCollider, SphereCollider):
// plain sphere bodies that move under forces, gravity and drag, are pushed out of the solid colliders
// (axis-aligned boxes) they overlap, and tell their behaviours which triggers they touch.
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3 (0, -9.81f, 0);

		internal static void Step (float dt)
		{
			var colliders = Host.All<Collider> ();
			foreach (Rigidbody body in Host.All<Rigidbody> ()) {
				SphereCollider sphere = body.GetComponent<SphereCollider> ();
				if (body.sleeping || !sphere) continue;
				if (body.useGravity) body.velocity += gravity * dt;
				body.velocity *= Mathf.Clamp01 (1 - body.drag * dt);

				// Moves in steps of at most half the radius, so that no thin tile is passed through.
				float radius = sphere.WorldRadius;
				int steps = Mathf.CeilToInt (body.velocity.magnitude * dt / (radius * 0.5f)) + 1;
				var solids = colliders.OfType<BoxCollider> ().Where (c => !c.isTrigger && c.gameObject != body.gameObject).ToList ();
				for (int i = 0; i < steps; i++) {
					body.position += body.velocity * (dt / steps);
					foreach (BoxCollider box in solids) box.PushOut (body, radius);
				}

				foreach (Collider trigger in colliders.Where (c => c.isTrigger && c.gameObject != body.gameObject).ToList ()) {
					if (!trigger || !body || body.sleeping) break;
					if ((trigger.ClosestPoint (body.position) - body.position).magnitude < radius)
						body.gameObject.SendMessage ("OnTriggerStay", trigger);
				}
			}
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public float drag;
		public bool useGravity = true;
		internal Vector3 velocity;
		internal bool sleeping;

		public Vector3 position { get => transform.position; set => transform.position = value; }

		public void Sleep ()
		{
			velocity = Vector3.zero;
			sleeping = true;
		}

		// A force over the fixed step: it wakes the body.
		public void AddForce (Vector3 force)
		{
			velocity += force / mass * Host.FixedStep;
			sleeping = false;
		}
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		// The point of this collider nearest to p (p itself when inside).
		public abstract Vector3 ClosestPoint (Vector3 p);
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		Vector3 Half => Vector3.Scale (size, transform.localScale) * 0.5f;

		public override Vector3 ClosestPoint (Vector3 p)
		{
			Vector3 c = transform.position, h = Half;
			return new Vector3 (Mathf.Clamp (p.x, c.x - Mathf.Abs (h.x), c.x + Mathf.Abs (h.x)),
				Mathf.Clamp (p.y, c.y - Mathf.Abs (h.y), c.y + Mathf.Abs (h.y)),
				Mathf.Clamp (p.z, c.z - Mathf.Abs (h.z), c.z + Mathf.Abs (h.z)));
		}

		// Pushes the sphere out through the nearest face and drops its velocity into that face.
		internal void PushOut (Rigidbody body, float radius)
		{
			Vector3 p = body.position, q = ClosestPoint (p), d = p - q, normal;
			if (d.sqrMagnitude > 1e-10f) {
				if (d.magnitude >= radius) return;
				normal = d.normalized;
				body.position = q + normal * radius;
			} else {
				Vector3 c = transform.position, h = Half, rel = p - c;
				float[] gap = { Mathf.Abs (h.x) - Mathf.Abs (rel.x), Mathf.Abs (h.y) - Mathf.Abs (rel.y), Mathf.Abs (h.z) - Mathf.Abs (rel.z) };
				int axis = gap[0] <= gap[1] && gap[0] <= gap[2] ? 0 : gap[1] <= gap[2] ? 1 : 2;
				float sign = (axis == 0 ? rel.x : axis == 1 ? rel.y : rel.z) < 0 ? -1 : 1;
				normal = new Vector3 (axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
				body.position = p + normal * (gap[axis] + radius);
			}
			float into = Vector3.Dot (body.velocity, normal);
			if (into < 0) body.velocity -= normal * into;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal float WorldRadius => radius * Mathf.Max (Mathf.Abs (transform.localScale.x), Mathf.Max (Mathf.Abs (transform.localScale.y), Mathf.Abs (transform.localScale.z)));

		public override Vector3 ClosestPoint (Vector3 p)
		{
			Vector3 d = p - transform.position;
			return d.magnitude <= WorldRadius ? p : transform.position + d.normalized * WorldRadius;
		}
	}
}
