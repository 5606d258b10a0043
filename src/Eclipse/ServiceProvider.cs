using UnityEngine;

namespace Eclipse
{
	/// <summary>
	/// Hands out the services placed beside it on its game object.
	/// </summary>
	public class ServiceProvider : SingletonBehaviour<ServiceProvider>
	{
		public IQualityLevelProvider GetQualityLevelProvider()
		{
			return GetComponent<IQualityLevelProvider>();
		}
	}
}
