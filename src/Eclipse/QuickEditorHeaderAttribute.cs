using System;

namespace Eclipse
{
	/// <summary>
	/// A header shown above a field in the editor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class QuickEditorHeaderAttribute : Attribute
	{
		public readonly string Text;

		public QuickEditorHeaderAttribute(string text)
		{
			Text = text;
		}
	}
}
