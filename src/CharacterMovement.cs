using UnityEngine;

//the player's movement: walks by the input axes, facing where it goes
public class CharacterMovement : MonoBehaviour
{
	public float speed = 5;
	public bool inputEnabled = true;

	void Update()
	{
		Vector3 move = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		if(inputEnabled && move.magnitude > 0)
		{
			transform.forward = move;
			transform.position += move * speed * Time.deltaTime;
		}
	}

	//messages
	void OnSetMovementEnabled(bool enabled)
	{
		inputEnabled = enabled;
	}
}
