// Stand-in for the Unity 4 engine (UnityEngine): colliders, rigidbodies, raycasts and the trigger/collision step.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Abs(transform.lossyScale)); }
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		internal Bounds ShapeBounds(Vector3 center, Vector3 size)
		{
			return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, Abs(transform.lossyScale)));
		}

		internal static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}

		internal bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Bounds b = bounds;
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { direction.x, direction.y, direction.z };
			float[] min = { b.min.x, b.min.y, b.min.z };
			float[] max = { b.max.x, b.max.y, b.max.z };
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = 0;
			distance = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f)
				{
					if (o[i] < min[i] || o[i] > max[i])
						return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i];
				float t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if (t1 > enter)
				{
					enter = t1;
					axis = i;
				}
				if (t2 < exit)
					exit = t2;
			}
			if (enter > exit || enter < 0f)
				return false;
			float[] n = new float[3];
			n[axis] = d[axis] > 0f ? -1f : 1f;
			normal = new Vector3(n[0], n[1], n[2]);
			distance = enter;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get { return ShapeBounds(center, size); }
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = Abs(transform.lossyScale);
				float d = radius * 2f * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
				return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d));
			}
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		public override Bounds bounds
		{
			get { return ShapeBounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
		}
	}

	public class MeshCollider : Collider
	{
	}

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		public override Bounds bounds
		{
			get { return ShapeBounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		private Vector3 acceleration;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Force)
				acceleration += force / mass;
			else if (mode == ForceMode.Acceleration)
				acceleration += force;
			else if (mode == ForceMode.Impulse)
				velocity += force / mass;
			else
				velocity += force;
		}

		public void MovePosition(Vector3 position)
		{
			transform.position = position;
		}

		internal void Step(float dt)
		{
			if (isKinematic)
				return;
			if (useGravity)
				velocity += Physics.gravity * dt;
			velocity += acceleration * dt;
			acceleration = Vector3.zero;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			transform.position += velocity * dt;
		}
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public Vector3 relativeVelocity;

		public GameObject gameObject
		{
			get { return collider != null ? collider.gameObject : null; }
		}

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}

		public Rigidbody rigidbody
		{
			get { return collider != null ? collider.attachedRigidbody : null; }
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		private static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>(new PairComparer());
		private static HashSet<(Collider, Collider)> collisionPairs = new HashSet<(Collider, Collider)>(new PairComparer());

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hitInfo;
			return Raycast(origin, direction, out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in Cast(origin, direction, distance, layerMask))
			{
				if (!found || hit.distance < hitInfo.distance)
					hitInfo = hit;
				found = true;
			}
			return found;
		}

		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(ray.origin, ray.direction, distance, layerMask);
		}

		private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				float d;
				Vector3 normal;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.Intersect(origin, dir, out d, out normal) || d > distance)
					continue;
				RaycastHit hit = new RaycastHit();
				hit.collider = c;
				hit.distance = d;
				hit.point = origin + dir * d;
				hit.normal = normal;
				hits.Add(hit);
			}
			return hits;
		}

		internal static void ResetState()
		{
			triggerPairs.Clear();
			collisionPairs.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		internal static void Simulate(float dt)
		{
			foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)))
				body.Step(dt);
			foreach (NavMeshAgent agent in Object.FindObjectsOfType(typeof(NavMeshAgent)))
			{
				if (agent.enabled)
					agent.Step(dt);
			}

			List<Collider> colliders = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				if (c.enabled)
					colliders.Add(c);
			}
			HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>(new PairComparer());
			HashSet<(Collider, Collider)> collisions = new HashSet<(Collider, Collider)>(new PairComparer());
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			List<(Collider, Collider)> collided = new List<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (a.gameObject == b.gameObject || (ra != null && ra == rb) || !a.bounds.Intersects(b.bounds))
						continue;
					(Collider, Collider) pair = (a, b);
					if (a.isTrigger || b.isTrigger)
					{
						triggers.Add(pair);
						if (!triggerPairs.Contains(pair))
							entered.Add(pair);
					}
					else if ((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic))
					{
						collisions.Add(pair);
						if (!collisionPairs.Contains(pair))
							collided.Add(pair);
					}
				}
			}
			List<(Collider, Collider)> exited = new List<(Collider, Collider)>();
			foreach ((Collider, Collider) pair in triggerPairs)
			{
				if (!triggers.Contains(pair))
					exited.Add(pair);
			}
			triggerPairs = triggers;
			collisionPairs = collisions;

			foreach ((Collider a, Collider b) in exited)
			{
				if (!colliders.Contains(a) || !colliders.Contains(b))
					continue;
				Send(a, "OnTriggerExit", b);
				Send(b, "OnTriggerExit", a);
			}
			foreach ((Collider a, Collider b) in entered)
			{
				Send(a, "OnTriggerEnter", b);
				Send(b, "OnTriggerEnter", a);
			}
			foreach ((Collider a, Collider b) in collided)
			{
				Send(a, "OnCollisionEnter", MakeCollision(a, b));
				Send(b, "OnCollisionEnter", MakeCollision(b, a));
			}
		}

		private static Collision MakeCollision(Collider self, Collider other)
		{
			Collision collision = new Collision();
			collision.collider = other;
			collision.rigidbody = other.attachedRigidbody;
			Rigidbody mine = self.attachedRigidbody;
			collision.relativeVelocity = (collision.rigidbody != null ? collision.rigidbody.velocity : Vector3.zero) - (mine != null ? mine.velocity : Vector3.zero);
			return collision;
		}

		private static void Send(Collider target, string message, object argument)
		{
			if (target != null && target.gameObject.activeInHierarchy)
				target.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
		}

		private sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) x, (Collider, Collider) y)
			{
				return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2)) || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
			}

			public int GetHashCode((Collider, Collider) pair)
			{
				return RuntimeHelpers.GetHashCode(pair.Item1) ^ RuntimeHelpers.GetHashCode(pair.Item2);
			}
		}
	}
}
