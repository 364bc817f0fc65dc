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
		public int walkableMask = -1;
		private Vector3 target;
		private bool pathSet;

		public Vector3 destination
		{
			set
			{
				target = value;
				pathSet = true;
			}
		}

		public void Move(Vector3 offset)
		{
			transform.position += new Vector3(offset.x, 0f, offset.z);
		}

		internal void Step(float dt)
		{
			if (!pathSet)
				return;
			Vector3 toTarget = target - transform.position;
			float distance = toTarget.magnitude;
			if (distance <= stoppingDistance || distance == 0f)
				return;
			Vector3 step = toTarget / distance * Mathf.Min(speed * dt, distance - stoppingDistance);
			transform.position += step;
			Vector3 flat = new Vector3(step.x, 0f, step.z);
			if (flat.sqrMagnitude > 0f)
				transform.rotation = Quaternion.LookRotation(flat);
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position;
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

		/// <summary>
		/// Always reports a hit at the given position and returns true, ignoring maxDistance and
		/// allowedMask, whereas Unity finds the nearest nav mesh point and can return false.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit();
			hit.position = sourcePosition;
			hit.hit = true;
			return true;
		}
	}
}
