using UnityEngine;
using System.Collections.Generic;

//the engine sends no OnTriggerExit when a trigger is destroyed: this sends it to what is still inside
public class TriggerExitOnDestroy : MonoBehaviour
{
	private List<Collider> m_inside = new List<Collider>();

	void OnTriggerEnter(Collider other)
	{
		m_inside.Add(other);
	}

	void OnTriggerExit(Collider other)
	{
		m_inside.Remove(other);
	}

	void OnDestroy()
	{
		Collider self = GetComponent<Collider>();
		foreach(Collider other in m_inside)
		{
			if(other)
				other.SendMessage("OnTriggerExit", self, SendMessageOptions.DontRequireReceiver);
		}
	}
}
