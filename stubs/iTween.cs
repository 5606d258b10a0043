// Replacement for the outside tweening library, written from its callers: each tween is a component on its
// target that moves or turns it over game time and removes itself when done.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad }

	enum Kind { Move, Rotate, PunchRotation, PunchPosition }

	Kind m_kind;
	Vector3 m_to, m_fromPosition;
	Quaternion m_fromRotation;
	float m_delay, m_time = 1, m_clock;
	bool m_local, m_begun;
	EaseType m_ease;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Add(target, Kind.Move, "position", args); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { Add(target, Kind.Rotate, "rotation", Hash("rotation", rotation, "time", time)); }
	public static void PunchRotation(GameObject target, Hashtable args) { Add(target, Kind.PunchRotation, "amount", args); }
	public static void PunchPosition(GameObject target, Hashtable args) { Add(target, Kind.PunchPosition, "amount", args); }

	static void Add(GameObject target, Kind kind, string key, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		// Only a Vector3 is accepted here, while the library's MoveTo also takes a Transform for
		// "position".
		tween.m_to = (Vector3)args[key];
		if (args.Contains("time")) tween.m_time = (float)args["time"];
		if (args.Contains("delay")) tween.m_delay = (float)args["delay"];
		if (args.Contains("islocal")) tween.m_local = (bool)args["islocal"];
		// With no easetype the tween is linear here, where the library's default is easeOutExpo.
		if (args.Contains("easetype")) tween.m_ease = (EaseType)args["easetype"];
	}

	void Update()
	{
		m_clock += Time.deltaTime;
		if (m_clock < m_delay) return;
		if (!m_begun)
		{
			m_begun = true;
			m_fromPosition = m_local ? transform.localPosition : transform.position;
			m_fromRotation = m_local ? transform.localRotation : transform.rotation;
		}
		float t = Mathf.Clamp01((m_clock - m_delay) / m_time), eased = m_ease == EaseType.easeInQuad ? t * t : t;
		// A punch swings to its amount and back a few times, dying out by the end.
		float punch = Mathf.Sin(t * Mathf.PI * 4) * (1 - t);
		if (m_kind == Kind.Move) SetPosition(Vector3.Lerp(m_fromPosition, m_to, eased));
		else if (m_kind == Kind.PunchPosition) SetPosition(m_fromPosition + m_to * punch);
		else SetRotation(m_kind == Kind.Rotate ? Quaternion.Slerp(m_fromRotation, Quaternion.Euler(m_to), eased) : m_fromRotation * Quaternion.Euler(m_to * punch));
		if (t >= 1) Destroy(this);
	}

	void SetPosition(Vector3 p) { if (m_local) transform.localPosition = p; else transform.position = p; }
	void SetRotation(Quaternion r) { if (m_local) transform.localRotation = r; else transform.rotation = r; }
}
