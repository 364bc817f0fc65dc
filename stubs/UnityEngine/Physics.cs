// Stand-in for the Unity 4 engine (UnityEngine): colliders, rigidbodies, raycasts and the trigger/collision step.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public abstract Bounds bounds { get; }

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

	public class CharacterController : Collider
	{
		public override Bounds bounds
		{
			get { return ShapeBounds(Vector3.zero, new Vector3(1f, 2f, 1f)); }
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;

		internal void Step(float dt)
		{
			if (isKinematic)
				return;
			if (useGravity)
				velocity += Physics.gravity * dt;
			// Bodies move by velocity and gravity only and pass through each other. Unity also
			// resolves contacts and pushes bodies apart.
			transform.position += velocity * dt;
		}
	}

	public class Collision
	{
		public Collider collider;

		public GameObject gameObject
		{
			get { return collider != null ? collider.gameObject : null; }
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		private static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>(new PairComparer());
		private static HashSet<(Collider, Collider)> collisionPairs = new HashSet<(Collider, Collider)>(new PairComparer());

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

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask).ToArray();
		}

		private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				float d;
				// Every collider is tested by its axis-aligned bounds box, so a rotated or non-box
				// collider is hit where its box is. Unity tests the collider's real shape.
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !c.bounds.IntersectRay(new Ray(origin, dir), out d) || d < 0f || d > distance)
					continue;
				RaycastHit hit = new RaycastHit();
				hit.collider = c;
				hit.distance = d;
				hit.point = origin + dir * d;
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
					if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null || a is CharacterController || b is CharacterController))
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

			// Only OnTriggerExit, OnTriggerEnter and OnCollisionEnter are sent. Unity also sends
			// OnTriggerStay, OnCollisionStay and OnCollisionExit.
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
				Send(a, "OnCollisionEnter", new Collision { collider = b });
				Send(b, "OnCollisionEnter", new Collision { collider = a });
			}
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
