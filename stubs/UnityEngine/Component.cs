// Stand-in for the engine: Component, Behaviour and MonoBehaviour with coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }

		public bool CompareTag(string t) { return m_gameObject.CompareTag(t); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, options); }
	}

	public partial class Behaviour : Component
	{
		internal bool m_enabled = true;
		internal bool m_onEnabled;
		internal bool m_started;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_awoken && m_gameObject.live)
				{
					if (value) Host.Enable(this);
					else Host.Disable(this);
				}
			}
		}
	}

	public class YieldInstruction
	{
		internal virtual bool keepWaiting { get { return false; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_name;
		internal bool m_done;
		internal int m_frame;
		internal float m_resumeAt;
		internal object m_waitFor;

		internal override bool keepWaiting { get { return !m_done; } }

		internal void Step()
		{
			try
			{
				if (!m_routine.MoveNext()) { m_done = true; return; }
			}
			catch (Exception e)
			{
				m_done = true;
				Debug.LogException(e);
				return;
			}
			m_waitFor = m_routine.Current;
			m_frame = Time.frameCount;
			WaitForSeconds wait = m_waitFor as WaitForSeconds;
			if (wait != null) m_resumeAt = Time.time + wait.m_seconds;
		}

		internal bool Ready()
		{
			if (m_waitFor is WaitForSeconds) return Time.time >= m_resumeAt - 1e-5f;
			if (m_waitFor is YieldInstruction) return !((YieldInstruction)m_waitFor).keepWaiting;
			return Time.frameCount > m_frame;
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object routine = Host.Invoke(this, methodName, value);
			if (!(routine is IEnumerator))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)routine, methodName);
		}

		/// <summary>
		/// The first step runs even when the owner's GameObject is inactive, where Unity refuses to
		/// start the coroutine and logs an error. Host.Frame then steps such a coroutine only once
		/// the object is live again.
		/// </summary>
		Coroutine StartCoroutine(IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { m_owner = this, m_routine = routine, m_name = name };
			Host.s_coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in Host.s_coroutines)
				if (co.m_owner == this && co.m_name == methodName) co.m_done = true;
		}

		public void Invoke(string methodName, float time)
		{
			Host.s_invokes.Add(new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>(Time.time + time, new KeyValuePair<MonoBehaviour, string>(this, methodName)));
		}
	}
}
