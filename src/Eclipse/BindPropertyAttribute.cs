using System;

namespace Eclipse
{
	/// <summary>
	/// Names the property that sets a serialized field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class BindPropertyAttribute : Attribute
	{
		public readonly string Name;

		public BindPropertyAttribute(string name)
		{
			Name = name;
		}
	}
}
