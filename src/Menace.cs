using UnityEngine;

//the chaser: runners flee from where it threatens
public class Menace : MonoBehaviour
{
	public Vector3 lastThreateningPosition;

	void Update()
	{
		lastThreateningPosition = transform.position;
	}
}
