// Replacement for the outside interpolation library: its EaseType, and the easing of a 0..1 progress that the
// obstacle crossing uses. Written from the callers.
public static class Interpolate
{
	public enum EaseType { Linear, EaseInQuad, EaseOutQuad, EaseInOutQuad }

	public static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.EaseInQuad: return t * t;
			case EaseType.EaseOutQuad: return t * (2 - t);
			case EaseType.EaseInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
			default: return t;
		}
	}
}
