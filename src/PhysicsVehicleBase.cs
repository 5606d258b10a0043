using UnityEngine;

/// <summary>
/// Base of the physics vehicles: the rigidbody's center of mass and the engine's thrust.
/// </summary>
public class PhysicsVehicleBase : MonoBehaviour
{
	//----------------
	// PUBLIC VARIABLES
	//----------------
	public Transform centerOfMass;
	
	public float enginePower = 1;
	
	public float forceMultiplier = 1;
}
