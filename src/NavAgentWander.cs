using UnityEngine;
using System.Collections;

/// <summary>
/// Roams by summing seek, wander and separation forces, then smoothing the result into a
/// destination.
/// </summary>
public class NavAgentWander : MonoBehaviour
{
	private Vector3 m_wanderPosition; //position to reach with the wander behaviour
	private Vector3 m_lastWanderPosition; //last position to reach with the wander behaviour
	private float m_wanderTime = 0; //time to the last position, for interpolation
	private Vector3 m_lastDirection; //last direction taken by this agent
	//array of homes to stay away from
	public Transform[] homes;  
	//current home
	private Transform m_home;  
	private NavMeshAgent m_agent; //agent on this object
	private NavAgentWander[] m_peers; //agents floking together
	public float minHomeSwitchInterval = 5; //different times that define the behaviour of an agent
	public float maxHomeSwitchInterval = 10;
	public float wanderSwitchInterval = 1;
	public float seekForceWeight = 10;
	public float wanderForceWeight = 10;
	public float separationForceWeight = 10;
	public float maxWaiting = 10;
	public float minWaiting = 5;

	private bool m_move = true;

	void Awake()
	{
		//find agent on this object
		m_agent = GetComponent<NavMeshAgent>();
		//get all agents floking together
		m_peers = FindObjectsOfType(typeof(NavAgentWander)) as NavAgentWander[];
		//set update to true, so the agent moves
		m_agent.updatePosition = true;
		// Lets the agent drive both position and facing, because the wander force is built from
		// transform.forward.
		m_agent.updateRotation = true;
	}

	// Use this for initialization
	void Start()
	{
		//start goign around the scene, bouncing forces and everything
		StartCoroutine("HomeSwitcher");
		StartCoroutine("TakeABreak");
		//start wandering around the scene
		m_lastWanderPosition = m_wanderPosition = transform.position;
	}

	void Update()
	{
		if(m_move)
		{
			//compute direction from all forcers
			Vector3 direction = Vector3.zero;
			direction += GetSeekForce(seekForceWeight);
			direction += GetWanderForce(wanderForceWeight);
			direction += GetSeparationForce(separationForceWeight);
			//smooth out this direction
			direction = Vector3.Slerp(m_lastDirection, direction, Time.deltaTime * 5);
			//remember this direction for next frame
			m_lastDirection = direction;
			//get destination based on direction off agent
			Vector3 destination = transform.position + direction;
			//set agent destination
			m_agent.SetDestination(destination);
		}
		else
		{
			//on a break, stay where we are
			m_agent.SetDestination(transform.position);
		}
	}

	//switch between home to provide a nice bouncing effect between agents
	IEnumerator HomeSwitcher()
	{
		while(true)
		{
			// homes must not be empty, or indexing fails. Start runs this before the first Update,
			// so GetSeekForce always has a home.
			m_home = homes[Random.Range(0, homes.Length)];
			yield return new WaitForSeconds(Random.Range(minHomeSwitchInterval, maxHomeSwitchInterval));
		}
	}

	IEnumerator TakeABreak()
	{
		while(true)
		{
			if(m_move)
			{
				m_move = false;
			}
			else
			{
				m_move = true;
			}
			float waiting = Random.Range(minWaiting, maxWaiting);
			yield return new WaitForSeconds(waiting);
		}
	}


	//seek the current home, cap the distance
	Vector3 GetSeekForce( float weight )
	{
		float distance = (m_home.transform.position - transform.position).magnitude;
		distance = distance > 10 ? 10 : distance;
		// The pull grows as we get closer: it is zero from 10 units on, and at 3 units it is 7
		// times weight.
		Vector3 dir = (m_home.transform.position - transform.position).normalized * (10 - distance) * weight;
		dir.y = 0;
		return dir;
	}

	//wander around, and cache the last two positions, to interpolate between those and never go for a single direction
	Vector3 GetWanderForce( float weight )
	{
		if(m_wanderTime <= 0)
		{
			m_lastWanderPosition = m_wanderPosition;
			// Smaller turns than the flee agent use: up to 15 degrees either side, 2 units ahead.
			m_wanderPosition = transform.position + Quaternion.AngleAxis(Random.Range(-15.0f, 15.0f), Vector3.up) * (transform.forward * 2);
			m_wanderTime = wanderSwitchInterval;
		}
		Vector3 position = Vector3.Lerp(m_wanderPosition, m_lastWanderPosition, m_wanderTime / wanderSwitchInterval);
		m_wanderTime -= Time.deltaTime;
		Vector3 dir = (position - transform.position) * weight;
		dir.y = 0;
		return dir;
	}

	//go in the opposite direcion from other agents
	Vector3 GetSeparationForce( float weight )
	{
		Vector3 neighbours = Vector3.zero;
		foreach(NavAgentWander agent in m_peers)
		{
			if(null != agent)
			{
				float distance = (transform.position - agent.transform.position).magnitude;
				distance = distance == 0 ? 2 : distance;
				// A peer at distance 1 pushes with strength 2, a peer at 4 pushes with 0.5. A
				// coincident position counts as 2, so it adds nothing.
				neighbours += (transform.position - agent.transform.position).normalized * (2 / distance); //cap distance at 2 to avoid infinite forces
			}
		}

		Vector3 result = neighbours * weight;
		result.y = 0;
		return result;
	}

}
