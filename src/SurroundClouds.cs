/*
 * Keeps this object over the player each frame, following x and z but keeping its own height.
 */
using UnityEngine;

public class SurroundClouds : MonoBehaviour 
{
	GameObject m_player;
	
	void Start()
	{
		m_player = GameObject.FindGameObjectWithTag("Player");
	}
	
	void Update()
	{
		transform.position = new Vector3(m_player.transform.position.x, transform.position.y, m_player.transform.position.z);
	}
}
