// Stand-in for the Unity 4 engine (UnityEngine): nav mesh agents that walk straight to their destination.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float acceleration = 8f;
		public float stoppingDistance;
		public float radius = 0.5f;
		public bool updateRotation = true;
		public int walkableMask = -1;
		public Vector3 velocity;
		private Vector3 target;
		private bool pathSet;
		private bool stopped;

		public Vector3 destination
		{
			get { return pathSet ? target : transform.position; }
			set
			{
				target = value;
				pathSet = true;
			}
		}

		public bool hasPath
		{
			get { return pathSet; }
		}

		public bool pathPending
		{
			get { return false; }
		}

		public bool isOnNavMesh
		{
			get { return true; }
		}

		public float remainingDistance
		{
			get { return pathSet ? Vector3.Distance(transform.position, target) : 0f; }
		}

		public Vector3 nextPosition
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Vector3 steeringTarget
		{
			get { return destination; }
		}

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			return true;
		}

		public void Stop()
		{
			stopped = true;
			velocity = Vector3.zero;
		}

		public void Resume()
		{
			stopped = false;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			pathSet = false;
			return true;
		}

		public void Move(Vector3 offset)
		{
			transform.position += new Vector3(offset.x, 0f, offset.z);
		}

		internal void Step(float dt)
		{
			velocity = Vector3.zero;
			if (!pathSet || stopped)
				return;
			Vector3 toTarget = target - transform.position;
			float distance = toTarget.magnitude;
			if (distance <= stoppingDistance || distance == 0f)
				return;
			Vector3 step = toTarget / distance * Mathf.Min(speed * dt, distance - stoppingDistance);
			velocity = step / dt;
			transform.position += step;
			Vector3 flat = new Vector3(step.x, 0f, step.z);
			if (updateRotation && flat.sqrMagnitude > 0f)
				transform.rotation = Quaternion.LookRotation(flat);
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position;
		public Vector3 normal;
		public float distance;
		public int mask;
		public bool hit;
	}

	public static class NavMesh
	{
		private static System.Collections.Generic.List<string> layerNames = new System.Collections.Generic.List<string> { "Default", "Not Walkable", "Jump" };

		public static int GetNavMeshLayerFromName(string layerName)
		{
			if (!layerNames.Contains(layerName))
				layerNames.Add(layerName);
			return layerNames.IndexOf(layerName);
		}

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit();
			hit.position = sourcePosition;
			hit.normal = Vector3.up;
			hit.mask = allowedMask;
			hit.hit = true;
			return true;
		}
	}
}
