using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// The camera's lens, in metres: focal length, f-number, circle of confusion and focus distance.
	/// </summary>
	public class EclipseOpticalSystem : MonoBehaviour
	{
		public float FocalLength = 0.05f;
		public float FNumber = 2f;
		public float CircleOfConfusionDiameter = 0.00003f;
		public float FocusDistance = 10f;
	}
}
