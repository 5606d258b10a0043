// Stand-in for the engine: lights, gizmos and legacy animation, plain. A gizmo line drawn is written to the log. An
// Animation plays its clip as the engine's default does, when it starts or is enabled again: each frame, each curve of
// the clip sets its field or property from the time since the clip began, and the last values hold after its length.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum LightType { Spot, Directional, Point }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Texture cookie;
		public float cookieSize = 10;
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { Debug.Log("[gizmo] line " + from + " to " + to); }
	}

	public class AnimationCurve
	{
		float m_timeStart, m_valueStart, m_timeEnd, m_valueEnd;
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve { m_timeStart = timeStart, m_valueStart = valueStart, m_timeEnd = timeEnd, m_valueEnd = valueEnd };
		}
		public float Evaluate(float time)
		{
			return Mathf.Lerp(m_valueStart, m_valueEnd, (time - m_timeStart) / (m_timeEnd - m_timeStart));
		}
	}

	public class AnimationClip : Object
	{
		internal class Curve { public string path; public Type type; public MemberInfo member; public AnimationCurve curve; }
		internal List<Curve> m_curves = new List<Curve>();
		public float length;

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			MemberInfo member = (MemberInfo)type.GetField(propertyName, all) ?? type.GetProperty(propertyName, all);
			m_curves.Add(new Curve { path = relativePath, type = type, member = member, curve = curve });
		}
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		AnimationClip m_playing;
		bool m_pending;
		float m_began;

		void OnEnable() { m_pending = true; m_playing = null; }

		void Update()
		{
			if (m_pending) { m_pending = false; m_playing = clip; m_began = Time.time; }
			if (m_playing == null) return;
			float time = Mathf.Min(Time.time - m_began, m_playing.length);
			foreach (AnimationClip.Curve c in m_playing.m_curves)
			{
				Transform target = c.path == "" ? transform : transform.Find(c.path);
				Component component = target ? target.GetComponent(c.type) : null;
				if (!component) continue;
				if (c.member is FieldInfo) ((FieldInfo)c.member).SetValue(component, c.curve.Evaluate(time));
				else ((PropertyInfo)c.member).SetValue(component, c.curve.Evaluate(time));
			}
			if (time >= m_playing.length) m_playing = null;
		}
	}

	public partial class Component
	{
		public Animation animation { get { return GetComponent<Animation>(); } }
	}
}
