using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drops prefab copies along this object's path, spaced by a random distance and kept apart by
/// blocker triggers.
/// </summary>
public class ObjectDropper : MonoBehaviour
{
	private int drops;						//current drops remaining
	private int m_count;					//current count of drops collided with
	private float m_distance;				//distance left before another prefab can be dropped
	private Vector3 m_lastPosition;			//previous position of this object
	private List<GameObject> m_dropped = new List<GameObject>();	//drops made, destroyed ones included
	public int totalDrops = 50;				//total drops
	public int maxDrops = 10;				//max drops at any given time
	public GameObject prefab;
	public float minDistance = 5;			//min distance trigger
	public float maxDistance = 10;			//max distance trigger - picked at random for variety


	//number of drops remaining
	public int DropperLeft
	{
		get
		{
			return drops;
		}
	}

	//set the drops remaining, drop a first object and remember the position
	void Start()
	{
		drops = totalDrops;
		// The first drop happens at start. Its blocker trigger surrounds us, so m_count rises and
		// further drops wait until we leave it.
		Drop();
		m_lastPosition = transform.position;
	}

	//count the blocking areas we are inside of
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Blocker")
		{
			m_count ++;
		}
	}

	//decrease the count when leaving a blocking area
	void OnTriggerExit(Collider other)
	{
		if(other.tag == "Blocker")
		{
			m_count --;
		}
	}

	//decide when to drop, based on the distance travelled
	void Update()
	{
		//get Raider distance to last position, decrease the distance left to travel
		if(m_distance > 0)
		{
			// Subtracts the distance moved since last frame, floored at 0.
			m_distance = Mathf.Max(m_distance - (m_lastPosition - transform.position).magnitude, 0);
		}
			//if ready to drop, and if gray areas are not empty, and if we have missing drops
		else if(m_count <= 0 && m_dropped.FindAll(d => d != null).Count < maxDrops)
		{
			Drop();
		}

		m_lastPosition = transform.position; //restore lastPosition, to avoid calculation mistakes
	}

	//pick a distance at random, spawn gray areas, create a blocking area, and diminish drops remaining
	void Drop()
	{
		//no prefab, or no more drops remaining
		if(null == prefab || drops <= 0)
			return;

		//pick a distance to drop
		m_distance = Random.Range(minDistance, maxDistance);

		//spawn gray areas
		GameObject prefabInstance = Instantiate(prefab, transform.position + new Vector3(0, 1, 0), Quaternion.identity) as GameObject;
		m_dropped.Add(prefabInstance);
		//create a blocking area
		GameObject blocker = new GameObject("Blocker");
		blocker.tag ="Blocker";
		blocker.AddComponent<TriggerExitOnDestroy>();
		SphereCollider blockerCollider = blocker.AddComponent<SphereCollider>();
		blockerCollider.isTrigger = true;
		// Blocker radius equals the spacing just picked, so the next drop cannot happen inside the
		// last one's area.
		blockerCollider.radius = m_distance;
		blocker.transform.parent = prefabInstance.transform;
		blocker.transform.localPosition = Vector3.zero;
		blocker.transform.localRotation = Quaternion.identity;

		//diminish number of drops remaining
		drops --;
	}
}
