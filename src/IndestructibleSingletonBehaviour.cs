using UnityEngine;

/// <summary>
/// A singleton whose object survives scene loads.
/// </summary>
public class IndestructibleSingletonBehaviour<T> : SingletonBehaviour<T> where T : IndestructibleSingletonBehaviour<T>
{
	protected override void Awake()
	{
		base.Awake();
		
		if (Instance == this)
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
