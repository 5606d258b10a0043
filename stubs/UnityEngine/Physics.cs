// Stand-in for the engine: plain physics. Rigidbody integrates on fixed steps (no gravity); triggers are sphere overlaps.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Component
	{
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public sealed partial class GameObject
	{
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public partial class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public float drag;
		public Vector3 centerOfMass;
		Vector3 m_force;

		public void AddForce(Vector3 force) { m_force += force / mass; }

		internal void Integrate(float dt)
		{
			velocity = (velocity + m_force * dt) * Mathf.Clamp01(1 - drag * dt);
			transform.position += velocity * dt;
			m_force = Vector3.zero;
		}
	}

	public partial class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		/// <summary>
		/// A collider other than a sphere counts as a point with radius 0 here, while Unity uses
		/// the shape's real extents.
		/// </summary>
		internal virtual float Radius { get { return 0; } }
	}

	public partial class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		internal override float Radius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}
	}

	static class PhysicsStep
	{
		static HashSet<KeyValuePair<Collider, Collider>> s_contacts = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Reset() { s_contacts.Clear(); }

		internal static void Run(float dt)
		{
			foreach (GameObject go in Host.s_objects.ToArray())
				if (go.live)
					foreach (Rigidbody body in go.GetComponents<Rigidbody>()) body.Integrate(dt);

			List<Collider> colliders = Host.s_objects.Where(g => g.live).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// Unity sends trigger messages only when one of the two colliders has a
					// Rigidbody, but this stub pairs any two enabled colliders on different
					// objects once either one is a trigger.
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
					Vector3 ca = a.transform.TransformPoint(a is SphereCollider ? ((SphereCollider)a).center : Vector3.zero);
					Vector3 cb = b.transform.TransformPoint(b is SphereCollider ? ((SphereCollider)b).center : Vector3.zero);
					if (Vector3.Distance(ca, cb) <= a.Radius + b.Radius) now.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			foreach (KeyValuePair<Collider, Collider> pair in now)
				Send(pair, s_contacts.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (KeyValuePair<Collider, Collider> pair in s_contacts)
				if (!now.Contains(pair) && pair.Key && pair.Value && pair.Key.gameObject.live && pair.Value.gameObject.live)
					Send(pair, "OnTriggerExit");
			s_contacts = now;
		}

		static void Send(KeyValuePair<Collider, Collider> pair, string message)
		{
			if (pair.Key && pair.Value) pair.Key.gameObject.SendMessage(message, pair.Value, SendMessageOptions.DontRequireReceiver);
			if (pair.Key && pair.Value) pair.Value.gameObject.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver);
		}
	}
}
