using UnityEngine;

/// <summary>
/// A behaviour with one instance: the first to wake, else one found in the scene, else one made on first use.
/// A second copy removes itself.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
	//----------------
	// PRIVATE VARIABLES
	//----------------
	private static T s_instance;

	//----------------
	// PUBLIC METHODS
	//----------------
	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<T>();
			}
			if (s_instance == null)
			{
				s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return s_instance;
		}
	}

	//----------------
	// PROTECTED METHODS
	//----------------
	protected virtual void Awake()
	{
		if (s_instance != null && s_instance != this)
		{
			Destroy(this);
			return;
		}
		s_instance = (T)this;
	}
}
