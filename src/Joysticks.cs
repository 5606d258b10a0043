using UnityEngine;

/// <summary>
/// Base of the on-screen joysticks. m_position is the stick, -1 to 1 on each axis; InputManager reads it.
/// </summary>
public class Joysticks : MonoBehaviour
{
	public Vector2 m_position;
}
