// Stand-in for the engine: navigation, plain. Open ground: SamplePosition finds the point asked for, Raycast finds
// no edge, and an agent walks straight toward its destination at its speed.
using System;

namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static partial class NavMesh
	{
		static string[] s_layers = { "Default", "Not Walkable", "Jump" };

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}

		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int passableMask)
		{
			hit = new NavMeshHit { position = targetPosition };
			return false;
		}

		public static int GetNavMeshLayerFromName(string layerName) { return Array.IndexOf(s_layers, layerName); }
	}

	public partial class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public bool updatePosition = true;
		public bool updateRotation = true;
		Vector3 m_destination;
		bool m_hasDestination;

		public Vector3 velocity { get; private set; }

		public bool SetDestination(Vector3 target)
		{
			m_destination = target;
			m_hasDestination = true;
			return true;
		}

		void OnDisable() { m_hasDestination = false; }

		void Update()
		{
			Vector3 to = m_hasDestination ? m_destination - transform.position : Vector3.zero;
			Vector3 step = to.magnitude > speed * Time.deltaTime ? to.normalized * speed * Time.deltaTime : to;
			velocity = step / Time.deltaTime;
			Vector3 flat = new Vector3(step.x, 0, step.z);
			if (updateRotation && flat.magnitude > 1e-4f) transform.forward = flat;
			if (updatePosition) transform.position += step;
		}
	}
}
