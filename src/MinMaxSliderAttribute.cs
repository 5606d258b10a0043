using System;

/// <summary>
/// Shows a Vector2 field as a min-max range between min and max in the inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class MinMaxSliderAttribute : Attribute
{
	public MinMaxSliderAttribute(float min, float max)
	{
	}
}
