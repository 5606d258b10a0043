using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// A trigger volume with its own atmosphere: a camera's viewer blends to it while the camera is inside.
	/// </summary>
	public class EclipseAtmosphereVolume : MonoBehaviour
	{
		public Texture2D Atmosphere;
		public float InterpolationDelay = 1f;

		void OnTriggerEnter(Collider other)
		{
			var viewer = other.GetComponent<EclipseAtmosphereViewer>();
			if (viewer != null)
				viewer.EnterVolume(this);
		}

		void OnTriggerExit(Collider other)
		{
			var viewer = other.GetComponent<EclipseAtmosphereViewer>();
			if (viewer != null)
				viewer.ExitVolume(this);
		}
	}
}
