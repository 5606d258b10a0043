// Stand-in for the engine: GameObject, with components, activation, tags, Find and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed partial class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_asset;
		Transform m_transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_asset = asset;
			m_transform = (Transform)Attach(typeof(Transform));
			if (!asset) Host.s_objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return m_activeSelf && !m_destroyed && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); } }
		internal bool live { get { return !m_asset && !m_destroyed && activeInHierarchy; } }

		/// <summary>
		/// An undefined tag is compared as plain text here, where Unity logs an error for it.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		internal Component Attach(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			c.name = name;
			m_components.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = Attach(type);
			if (live && !Host.s_building) Host.Wake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && c); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return m_components.Where(c => type.IsInstanceOfType(c) && c).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c) return c;
			foreach (Transform child in transform.m_children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c) return c;
			}
			return null;
		}

		public void SetActive(bool value)
		{
			if (value == m_activeSelf) return;
			bool wasLive = live;
			m_activeSelf = value;
			if (wasLive && !live) Host.Deactivate(this);
			else if (!wasLive && live && !Host.s_building) Host.Activate(this);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				GameObject root = Host.s_objects.FirstOrDefault(g => g.live && g.transform.parent == null && g.name == parts[0]);
				Transform t = root ? root.transform.Find(parts[1]) : null;
				return t && t.gameObject.live ? t.gameObject : null;
			}
			return Host.s_objects.FirstOrDefault(g => g.live && g.name == name);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// An undefined tag just finds nothing here, unlike Unity, which throws for a tag not
		/// defined in the tag manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Host.s_objects.FirstOrDefault(g => g.live && g.tag == tag); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		/// <summary>
		/// Calls reach the components even when this object is inactive, unlike Unity, which sends
		/// no messages to inactive objects. The only checks are that the component is a
		/// MonoBehaviour and not destroyed.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour && c) received |= Host.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Transform t in transform.Hierarchy())
				foreach (Component c in t.gameObject.m_components.ToArray())
					if (c is MonoBehaviour && c) received |= Host.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
	}
}
