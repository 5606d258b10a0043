// Stand-in for the engine: navigation, plain. One walkable area, a rectangle on the ground set by the host (open ground
// while unset): SamplePosition finds its nearest point, Raycast finds where a segment leaves it, and an agent walks
// straight toward its destination at its speed, held inside the area (sliding along an edge). Area masks are ignored.
using System;

namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static partial class Host
	{
		// The walkable area: x from xMin to xMax, z from yMin to yMax; open ground while null.
		public static Rect? WalkableArea;
	}

	public static partial class NavMesh
	{
		static string[] s_layers = { "Default", "Not Walkable", "Jump" };

		internal static Vector3 Nearest(Vector3 p)
		{
			if (Host.WalkableArea == null) return p;
			Rect a = Host.WalkableArea.Value;
			return new Vector3(Mathf.Clamp(p.x, a.xMin, a.xMax), p.y, Mathf.Clamp(p.z, a.yMin, a.yMax));
		}

		// The share of a step along one axis that stays between min and max.
		static float Inside(float from, float step, float min, float max)
		{
			return step > 0 ? (max - from) / step : step < 0 ? (min - from) / step : 1;
		}

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit { position = Nearest(sourcePosition) };
			return Vector3.Distance(hit.position, sourcePosition) <= maxDistance;
		}

		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int passableMask)
		{
			Vector3 d = targetPosition - sourcePosition;
			float t = 1;
			if (Host.WalkableArea != null)
			{
				Rect a = Host.WalkableArea.Value;
				t = Nearest(sourcePosition) != sourcePosition ? 0 : Mathf.Min(1, Mathf.Min(Inside(sourcePosition.x, d.x, a.xMin, a.xMax), Inside(sourcePosition.z, d.z, a.yMin, a.yMax)));
			}
			hit = new NavMeshHit { position = sourcePosition + d * t };
			return t < 1;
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
			step = NavMesh.Nearest(transform.position + step) - transform.position;
			velocity = step / Time.deltaTime;
			Vector3 flat = new Vector3(step.x, 0, step.z);
			if (updateRotation && flat.magnitude > 1e-4f) transform.forward = flat;
			if (updatePosition) transform.position += step;
		}
	}
}
