// Stand-in for the engine: lights, gizmos and animation clips, plain. A gizmo line drawn is written to the log.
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

	public class AnimationClip : Object
	{
		public float length;
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
	}

	public partial class Component
	{
		public Animation animation { get { return GetComponent<Animation>(); } }
	}
}
