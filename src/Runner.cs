/*
 * Declares Runner, a component with no fields or methods.
 */
using UnityEngine;

public class Runner : MonoBehaviour
{
}
