/*
 * Maps the primary mouse button to a digital joystick value. While the button is held, m_position
 * becomes (1,1) when the pointer is on the right half of the screen and (-1,-1) on the left half.
 * It returns to zero when the button is released.
 */
using UnityEngine;

public class VirtualJoytickTreasureHunter : Joysticks 
{
	//----------------
	// PUBLIC VARIABLES
	//----------------
	public float threshold = 0.2f;
	public float deadzone = 0.2f;
	
	public bool dragging;
		
	public float sensitivity= 1f;
	
	public float range= 16f;
	
	public float angle = 30;
		
	public float acceleration = 10;
	
	public float maxRotation = 45;
	
	//----------------
	// PRIVATE VARIABLES
	//----------------	
	
	private Runner m_runner;
		
	private void Awake()
	{
		m_runner = GetComponent<Runner>();
	}
	
	
	void Update () 
	{
		if(Input.GetMouseButton(0))
		{
			m_position = Input.mousePosition;
			
			if (m_position.x > Screen.width * 0.5f)
				m_position = Vector2.one;
			else
				m_position = -Vector2.one;
		}
		else
		{
			m_position = Vector2.zero;
		}
	
	}
}
