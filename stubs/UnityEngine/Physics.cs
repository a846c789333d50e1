// Stand-in for Unity's physics: colliders as world-space boxes, raycasts, overlap tests, trigger entry, and bodies that hold values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct RaycastHit {
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public abstract class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		internal abstract Vector3 LocalCenter { get; }
		internal abstract Vector3 LocalHalfSize { get; }
		// The world axis-aligned box around the collider's local box (scale and rotation included).
		internal void WorldBox(out Vector3 min, out Vector3 max) {
			min = Vector3.one * float.MaxValue; max = Vector3.one * float.MinValue;
			var c = LocalCenter; var e = LocalHalfSize;
			for (int i = 0; i < 8; i++) {
				var p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
				min = Vector3.Min(min, p); max = Vector3.Max(max, p);
			}
		}
	}
	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalHalfSize { get { return size * 0.5f; } }
	}
	public class SphereCollider : Collider {
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Vector3 LocalCenter { get { return center; } }
		/// <summary>
		/// Unity tests the true sphere or capsule shape. Here each collider is replaced by the box
		/// around it, so that box's corners also count as hits in raycasts, overlaps and triggers.
		/// </summary>
		internal override Vector3 LocalHalfSize { get { return Vector3.one * radius; } }
	}
	public class CapsuleCollider : Collider {
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalHalfSize {
			get { float a = Mathf.Max(radius, height * 0.5f); return new Vector3(direction == 0 ? a : radius, direction == 1 ? a : radius, direction == 2 ? a : radius); }
		}
	}
	public class MeshCollider : Collider {
		internal override Vector3 LocalCenter { get { return Vector3.zero; } }
		/// <summary>
		/// The stub does not read a mesh: every MeshCollider is a fixed unit box at the local
		/// origin, whereas Unity uses the mesh's shape.
		/// </summary>
		internal override Vector3 LocalHalfSize { get { return Vector3.one * 0.5f; } }
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component {
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			// Unlike Unity, the change is applied at once, with no time step and no kinematic
			// check. Force therefore acts like Impulse, and Acceleration acts like VelocityChange.
			velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Acceleration ? force : force / mass;
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force) {
			var d = transform.position - explosionPosition;
			float falloff = explosionRadius > 0 ? Mathf.Clamp01(1f - d.magnitude / explosionRadius) : 1f;
			AddForce((d.normalized + Vector3.up * upwardsModifier).normalized * explosionForce * falloff, mode);
		}
	}

	public class NavMeshAgent : Behaviour {
		public Vector3 destination { get; set; }
		public float speed { get; set; } = 3.5f;
		public bool isStopped { get; set; }
		/// <summary>
		/// Only the target is stored and true is returned. Nothing moves the agent toward the
		/// target, as Unity's path following would.
		/// </summary>
		public bool SetDestination(Vector3 target) { destination = target; return true; }
		public void Stop() { isStopped = true; }
		public void Resume() { isStopped = false; }
	}

	public class NavMeshObstacle : Behaviour {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public static class Physics {
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<Collider> Colliders(int layerMask) {
			return Object.ActiveComponents(typeof(Collider)).Cast<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		// The nearest collider box the ray enters within maxDistance (a ray starting inside a box does not hit it).
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = default(RaycastHit);
			var dir = direction.normalized;
			float best = maxDistance;
			foreach (var c in Colliders(layerMask)) {
				c.WorldBox(out var min, out var max);
				float enter = 0f, exit = float.MaxValue;
				bool miss = false;
				for (int a = 0; a < 3 && !miss; a++) {
					float o = origin[a], d = dir[a];
					if (Math.Abs(d) < 1e-8f) { miss = o < min[a] || o > max[a]; continue; }
					float t1 = (min[a] - o) / d, t2 = (max[a] - o) / d;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
					miss = enter > exit;
				}
				if (miss || enter <= 0f || enter >= best) continue;
				best = enter;
				hitInfo = new RaycastHit { point = origin + dir * enter, distance = enter, collider = c };
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) {
			return Colliders(layerMask).Where(c => {
				c.WorldBox(out var min, out var max);
				return (Vector3.Max(min, Vector3.Min(position, max)) - position).sqrMagnitude <= radius * radius;
			}).ToArray();
		}

		// Each frame: OnTriggerEnter(other) to both objects' scripts when a trigger's box first meets another box.
		internal static void CheckTriggers() {
			var all = Colliders(AllLayers).ToArray();
			var boxes = all.Select(c => { c.WorldBox(out var min, out var max); return (min, max); }).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++) {
					// Unity also needs a Rigidbody on one of the two objects and sends
					// OnTriggerStay and OnTriggerExit. Here no Rigidbody is needed and only
					// OnTriggerEnter is sent.
					if (!all[i].isTrigger && !all[j].isTrigger) continue;
					var a = boxes[i]; var b = boxes[j];
					if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z) continue;
					now.Add((all[i], all[j]));
					if (touching.Contains((all[i], all[j]))) continue;
					Enter(all[i], all[j]);
					Enter(all[j], all[i]);
				}
			touching.Clear();
			touching.UnionWith(now);
		}
		static void Enter(Collider self, Collider other) {
			if (self.destroyed || other.destroyed) return;
			foreach (var mb in self.gameObject.GetComponents<MonoBehaviour>()) if (!mb.destroyed) Engine.Call(mb, "OnTriggerEnter", other);
		}
	}
}
