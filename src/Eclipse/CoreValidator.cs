using System.Collections.Generic;
using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// Stores a value in a field, clamped or floored, and says whether the stored value changed.
	/// </summary>
	public static class CoreValidator
	{
		public static bool Different<T>(ref T field, T value)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return false;
			field = value;
			return true;
		}

		public static bool Clamp(ref float field, float value, float min, float max)
		{
			return Different(ref field, Mathf.Clamp(value, min, max));
		}

		public static bool Clamp(ref int field, int value, int min, int max)
		{
			return Different(ref field, Mathf.Clamp(value, min, max));
		}

		public static bool Floor(ref float field, float value)
		{
			return Different(ref field, Mathf.Floor(value));
		}
	}
}
