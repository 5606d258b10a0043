using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// Base of the Eclipse lights: drives the Light component beside it.
	/// </summary>
	[RequireComponent(typeof(Light))]
	public abstract class EclipseLightBase : MonoBehaviour
	{
		protected Light LightComponent;
		protected string GizmoPath;

		protected virtual void Awake()
		{
			LightComponent = GetComponent<Light>();
		}

		protected virtual void SynchronizeSettings()
		{
		}

		protected virtual void OnDrawGizmosSelected()
		{
		}

		protected Color GetGizmoColor()
		{
			return Color.yellow;
		}
	}
}
