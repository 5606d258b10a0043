/*
 * Places one shark on a circle around its parent, orbits it there, and on a fleeing message turns
 * it away and tweens it off. Init must run first: it registers the listener that OnDestroy
 * removes, sets speed and direction, and puts the shark at ±radius on the parent's x axis. The
 * owner calls Move each frame.
 */
using UnityEngine;

public class DeepSeaShark : MonoBehaviour 
{
	//----------------
	// PUBLIC VARIABLES
	//----------------
	
	public GameObject sharkModel;
	
	//----------------
	// PRIVATE VARIABLES
	//----------------
	
	private float m_rotationY;
	
	private float m_speed;
	
	private int m_direction;
	
	private Vector3 m_rotation = new Vector3();
	
	private float m_fleeingDistance = 100f;
	
	
	public void Move()
	{
		// Turns m_speed × m_direction degrees per call around the parent's vertical axis, with no
		// scaling by frame time.
		transform.RotateAround(transform.parent.position, Vector3.up, m_speed * m_direction);
	}
	
	private void OnSharkFleeing(Vector3 pDirection)
	{
		Vector3 reference = transform.forward;
		
		// Assigning forward briefly turns the shark to face the flee direction so the matching
		// local rotation can be read, and reference then restores the heading; the same trick
		// after the ±30° yaw offset yields the flee vector.
		transform.forward = pDirection;
		
		Quaternion quat = transform.localRotation; 
		
		transform.forward = reference;
		
		Vector3 euler = quat.eulerAngles;
		
		euler.y += Random.Range(-30f, 30f);
		
		transform.localRotation = Quaternion.Euler(euler);
		
		Vector3 forward = transform.forward;
		
		transform.forward = reference;
		
		iTween.RotateTo(gameObject, euler, 0.5f);
		
		Vector3 destination = transform.localPosition + forward * m_fleeingDistance; 
		
		iTween.MoveTo(gameObject, iTween.Hash("position", destination, "delay", 0.3f, "time", 1.5f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
	}
	
	void OnDestroy()
	{
		Messenger<Vector3>.RemoveListener(TreasureHunterEvents.SHARKS_FLEEING, OnSharkFleeing);
	}
	
	public void Init(float pRadius, float pSpeed, float pYPos)
	{
		Messenger<Vector3>.AddListener(TreasureHunterEvents.SHARKS_FLEEING, OnSharkFleeing);
		
		m_speed = pSpeed;
		
		m_rotationY = Random.Range(0, Mathf.PI * 2);
		
		// Direction is -1 or 1 at even odds; -1 starts the shark at +radius and 1 at -radius.
		m_direction = Random.Range(0f, 1f) > 0.5f ? -1 : 1;
		
		m_rotation.x = 0;
		
		m_rotation.y = m_rotationY;
		
		m_rotation.z = 0;
		
		transform.localPosition = new Vector3(m_direction < 0 ? pRadius : -pRadius, pYPos, 0);
		
		transform.localRotation = Quaternion.Euler(m_rotation);
	}
}
