/*
 * Declares PhysicsVehicleBoost, a component with no fields or methods.
 */
using UnityEngine;

public class PhysicsVehicleBoost : MonoBehaviour
{
}
