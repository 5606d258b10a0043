using UnityEngine;

/// <summary>
/// Keeps this object centred over the player horizontally while holding its own height.
/// </summary>
public class SurroundClouds : MonoBehaviour 
{
	GameObject theGod;
	
	void Start()
	{
		theGod = GameObject.FindGameObjectWithTag("Player");
	}
	
	void Update()
	{
		transform.position = new Vector3(theGod.transform.position.x, transform.position.y, theGod.transform.position.z);
	}
}
