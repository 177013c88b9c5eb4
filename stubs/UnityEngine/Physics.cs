// Stand-in for the Unity engine's physics, plain: axis-aligned boxes, no solver. Each step moves
// bodies to their MovePosition targets, then sends trigger and collision messages for pairs
// that begin, go on or stop overlapping. Rays and swept boxes find the nearest box they meet.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public abstract class Collider : Component {
		public bool isTrigger;
		internal abstract void Bounds(out Vector3 min, out Vector3 max);
		internal Rigidbody body {
			get {
				for(Transform t = transform; t != null; t = t.parent)
					if(t.GetComponent<Rigidbody>() is Rigidbody r) return r;
				return null;
			}
		}
		internal GameObject bodyObject => body?.gameObject ?? gameObject;
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
		internal override void Bounds(out Vector3 min, out Vector3 max) {
			Quaternion r = transform.rotation;
			Vector3 c = transform.position + r * center;
			Vector3 a = r * new Vector3(size.x / 2, 0, 0), b = r * new Vector3(0, size.y / 2, 0), d = r * new Vector3(0, 0, size.z / 2);
			var e = new Vector3(System.MathF.Abs(a.x) + System.MathF.Abs(b.x) + System.MathF.Abs(d.x),
				System.MathF.Abs(a.y) + System.MathF.Abs(b.y) + System.MathF.Abs(d.y),
				System.MathF.Abs(a.z) + System.MathF.Abs(b.z) + System.MathF.Abs(d.z));
			min = c - e;
			max = c + e;
		}
	}

	/// <summary>velocity and forces are kept as values; nothing integrates them.</summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		internal bool moving;
		internal Vector3 target;
		public void MovePosition(Vector3 position) {
			moving = true;
			target = position;
		}
		/// <summary>
		/// Mass is taken as 1 here, whereas Unity divides the force by the body's mass.
		/// </summary>
		public void AddForce(Vector3 force) => velocity = velocity + force * Time.deltaTime;
	}

	public class Collision {
		public GameObject gameObject { get; internal set; }
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public float distance { get; set; }
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		internal static void Reset() {
			contacts.Clear();
			gravity = new Vector3(0, -9.81f, 0);
		}

		static List<T> Live<T>() where T : Component =>
			Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity) =>
			Cast(origin, Vector3.zero, direction, out hitInfo, maxDistance);

		/// <summary>
		/// orientation is ignored, so the box stays axis-aligned, unlike Unity, which casts it
		/// rotated.
		/// </summary>
		public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance) =>
			Cast(center, halfExtents, direction, out hitInfo, maxDistance);

		/// <summary>A box swept along a ray meets a box when the ray meets that box grown by its half size.</summary>
		static bool Cast(Vector3 origin, Vector3 half, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = default;
			Vector3 dir = direction.normalized;
			float[] o = { origin.x, origin.y, origin.z }, dv = { dir.x, dir.y, dir.z }, h = { half.x, half.y, half.z };
			foreach(Collider c in Live<Collider>()) {
				c.Bounds(out Vector3 lo, out Vector3 hi);
				float[] mn = { lo.x, lo.y, lo.z }, mx = { hi.x, hi.y, hi.z };
				float near = 0, far = maxDistance;
				bool inside = true;
				for(int i = 0; i < 3 && near <= far; i++) {
					float a = mn[i] - h[i], b = mx[i] + h[i];
					inside &= o[i] >= a && o[i] <= b;
					if(System.MathF.Abs(dv[i]) < 1e-9f) {
						if(o[i] < a || o[i] > b) near = far + 1;
						continue;
					}
					float t1 = (a - o[i]) / dv[i], t2 = (b - o[i]) / dv[i];
					near = System.MathF.Max(near, System.MathF.Min(t1, t2));
					far = System.MathF.Min(far, System.MathF.Max(t1, t2));
				}
				if(!inside && near <= far && (hitInfo.collider == null || near < hitInfo.distance))
					hitInfo = new RaycastHit { collider = c, distance = near };
			}
			return hitInfo.collider != null;
		}

		static bool Overlap(Collider a, Collider b) {
			a.Bounds(out Vector3 amin, out Vector3 amax);
			b.Bounds(out Vector3 bmin, out Vector3 bmax);
			return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
		}

		internal static void Step() {
			foreach(Rigidbody r in Live<Rigidbody>().Where(r => r.moving)) {
				r.transform.position = r.target;
			}
			List<Collider> cols = Live<Collider>();
			List<Rigidbody> bodies = cols.Select(c => c.body).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < cols.Count; i++)
				for(int j = i + 1; j < cols.Count; j++) {
					Rigidbody ra = bodies[i], rb = bodies[j];
					if((ra != null || rb != null) && ra != rb && Overlap(cols[i], cols[j]))
						now.Add((cols[i], cols[j]));
				}
			// Unity also sends OnTriggerStay and OnCollisionExit; this stub sends neither.
			foreach(var (a, b) in now) {
				if(a.isTrigger || b.isTrigger) {
					if(contacts.Contains((a, b))) continue;
					Engine.SendToObject(a.gameObject, "OnTriggerEnter", b);
					Engine.SendToObject(b.gameObject, "OnTriggerEnter", a);
				}else {
					string message = contacts.Contains((a, b)) ? "OnCollisionStay" : "OnCollisionEnter";
					Engine.SendToObject(a.bodyObject, message, new Collision { gameObject = b.bodyObject });
					Engine.SendToObject(b.bodyObject, message, new Collision { gameObject = a.bodyObject });
				}
			}
			foreach(var (a, b) in contacts)
				if(!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && !a.destroyed && !b.destroyed) {
					Engine.SendToObject(a.gameObject, "OnTriggerExit", b);
					Engine.SendToObject(b.gameObject, "OnTriggerExit", a);
				}
			contacts = now;
		}
	}

	/// <summary>
	/// Not a Collider here, unlike Unity, so a WheelCollider takes no part in overlaps or casts.
	/// </summary>
	public class WheelCollider : Component {
		public float brakeTorque;
	}
}
