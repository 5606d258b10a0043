using UnityEngine;

/// <summary>
/// The vehicle's input: the keyboard's axes and keys, plus the horizontal of an on-screen joystick on the
/// same object.
/// </summary>
public class InputManager : MonoBehaviour
{
	//----------------
	// PRIVATE VARIABLES
	//----------------
	private Joysticks m_joystick;
	
	private void Awake()
	{
		m_joystick = GetComponent<Joysticks>();
	}
	
	//----------------
	// PUBLIC METHODS
	//----------------
	public float GetHorizontalInput()
	{
		float stick = m_joystick ? m_joystick.m_position.x : 0;
		
		return Mathf.Clamp(Input.GetAxis("Horizontal") + stick, -1, 1);
	}
	
	public float GetVerticalInput()
	{
		return Input.GetAxis("Vertical");
	}
	
	public bool GetKeyDown(KeyCode key)
	{
		return Input.GetKeyDown(key);
	}
}
