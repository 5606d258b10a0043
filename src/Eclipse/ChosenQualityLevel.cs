using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// The quality level chosen for the program, handed out by the ServiceProvider on the same game object.
	/// </summary>
	public class ChosenQualityLevel : MonoBehaviour, IQualityLevelProvider
	{
		public QualityLevel Level = QualityLevel.High;

		public QualityLevel GetQualityLevel()
		{
			return Level;
		}
	}
}
