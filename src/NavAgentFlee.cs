using UnityEngine;
using System.Collections;

public class NavAgentFlee : MonoBehaviour
{
	/// <summary>
	/// Homes are only read by HomeSwitcher, which picks by random index or by distance, so their
	/// order does not matter.
	/// </summary>
	public Transform[] homes; //home to go back to after running away
	private Transform m_home; //current home choosen from the homes above
	private AbstractObstacleBridge[] m_bridges; //to avoid bridges
	private NavAgentFlee[] m_peers; //to avoid other runners
	private NavMeshAgent m_agent; //NavMeshAgent attached to this agent
	private Vector3 m_wanderPosition = Vector3.zero; //target position for the wander behaviour
	private Vector3 m_lastWanderPosition = Vector3.zero; //last target position for the wander behaviour
	private float m_wanderTime = 0; //time for the last interpolation of the wander behaviour
	private Vector3 m_lastDirection = Vector3.zero;
	private Vector3 m_lastDestination = Vector3.zero; //last destination for this agent to move too
	private float m_wallHeading = 0;
	private bool m_isStuck = false;
	private bool m_stuck = false;
	private float m_time = 0; 

	public Menace menace; //reference to the thread that was attacking this agent
	public float minHomeSwitchInterval = 5; //min time before switching to the next home to run to
	public float maxHomeSwitchInterval = 10; //max time before switching to the next home to run to
	public float wanderSwitchInterval = 1; //min time before changing destination based on wander behaviour
	public float fleeForceWeight = 1; //weight used for the flee behaviour
	public float homeForceWeight = 0.5f; //weight used for the home movement behaviour
	public float forwardForceWeight = 1; //weight used for the forward movement behaviour
	public float wanderForceWeight = 0.25f; //weight used for the wander behaviour
	public float separationForceWeight = 0.25f; //weight used for the separation behaviour
	public float bridgeForceWeight = 0.25f; //weight used for bridge avoidance
	public float bananaForceWeight = 0.25f; //not in use
	public float wallForceWeight = 0.25f; //weight used for wall avoidance

	//find all components I need at startup
	void Awake()
	{
		//find agent
		m_agent = GetComponent<NavMeshAgent>();
		//find all bridges
		m_bridges = FindObjectsOfType(typeof(AbstractObstacleBridge)) as AbstractObstacleBridge[];
		//find all other runners
		m_peers = FindObjectsOfType(typeof(NavAgentFlee)) as NavAgentFlee[];
		//if nothing is attached, and we do not attach destinations in the inspector, find all homes
		if(homes.Length == 0)
		{
			HomeSteer[] homeSteers = FindObjectsOfType(typeof(HomeSteer)) as HomeSteer[];

			homes = new Transform[homeSteers.Length];
			for(int i = 0; i < homeSteers.Length; i++)
			{
				// Fills the array back to front; order has no effect because HomeSwitcher never
				// walks it in sequence.
				homes[homeSteers.Length - 1 - i] = homeSteers[i].transform;
			}
		}
		//if we do not have a threat from the Inspector, try to get one.
		if(null == menace)
		{
			// May still be null here, in which case Update does nothing.
			menace = FindObjectOfType(typeof(Menace)) as Menace;
		}
	}

	//at startup, start the home switcher
	void Start()
	{
		StartCoroutine("HomeSwitcher");
		// Both wander points start at our own position, so the first wander interpolation gives a
		// zero offset.
		m_lastWanderPosition = m_wanderPosition = transform.position;
	}

	//compute a direction, for this agent
	public void Update()
	{
		//only update if we have a menace, since we're a runner
		if(menace)
		{
			//our direction
			Vector3 force = Vector3.zero;
			//our destination
			Vector3 destination = Vector3.zero;
			//if we're stuck, we back off, 5 units behind us, still facing where we were headed
			m_agent.updateRotation = !m_stuck;
			if(m_stuck)
			{
				force = -transform.forward;
				destination = transform.position + force * 5;
			}
			else
			{
				//otherwise we compute the forces for the direction
				force += GetFleeForce(fleeForceWeight);
				force += GetHomeForce(homeForceWeight);
				force += GetForwardForce(forwardForceWeight);
				force += GetWanderForce(wanderForceWeight);
				force += GetSeparationForce(separationForceWeight);
				force += GetBridgeForce(bridgeForceWeight);
				force += GetWallForce(wallForceWeight);
				//and make sure only to change direction smoothly

				force = Vector3.Lerp(m_lastDirection, force, Time.deltaTime * 12);
				//and remember for the next frame
				m_lastDirection = force;

				//if we need to avoid a bridge, we get another target
				if(!CheckBridges(force, out destination))
				{
					//otherwise, extend target by 5 units
					force.Normalize();
					// The normalized force times 5 puts the target 5 units ahead, e.g. force
					// (3,0,4) becomes (0.6,0,0.8) and the offset is (3,0,4).
					destination = transform.position + force * 5;
				}	
			}
			//make sure our destination is on a NavMesh
            NavMeshHit hit = new NavMeshHit();
            // Searches up to 500 units on the Default area. If nothing is found we keep the
            // previous destination, which is zero until one has been set.
            if(NavMesh.SamplePosition(destination, out hit, 500, 1 << NavMesh.GetNavMeshLayerFromName("Default")))
            {
               	destination = hit.position;
            }
            else
            {
            	//otherwise stay at the last location
            	destination = m_lastDestination;
            }

            //debug draws
            Debug.DrawRay(destination, Vector3.up * 100, Color.cyan);
            Debug.Log(m_agent.velocity.magnitude);
            Debug.DrawLine(transform.position, destination, Color.cyan);
            //set our destination
			m_agent.SetDestination(destination);
			//and remember it for next frame
			m_lastDestination = destination;
			// m_isStuck keeps this from starting a new IsStuck every frame while we stand still.
			if(m_agent.velocity.magnitude == 0 && !m_isStuck)
			{
				//if we're stuck, start the corresponding coroutine
				StartCoroutine("IsStuck");
			}
		}

	}

	//determine if we are stuck
	IEnumerator IsStuck()
	{
		m_isStuck = true; //remember we're stuck
		m_time = 0;
		// Velocity is checked every frame for up to 5 seconds; any movement clears both flags and
		// ends the check.
		while (m_time < 5) //if we're not getting unstuck after 5 seconds, go to the coroutine to get free
		{
			m_time += Time.deltaTime;
            //if we're not stuck anymore, forget it
            if (m_agent.velocity.magnitude != 0)
            {
                m_stuck = false;
                m_isStuck = false;
                yield break;
            }

			yield return 0;//wait for next frame
        }

		// FoundAnOtherWay sets m_stuck, so Update skips steering for another 5 seconds.
		StartCoroutine("FoundAnOtherWay"); //next, find a way to get free
	}

	//coroutine to get us free from where we're stuck
	IEnumerator FoundAnOtherWay()
	{
		m_stuck = true; //remember we're stuck
		// m_time is shared with IsStuck, which has already left its loop when this starts.
		m_time = 0;
		while (m_time < 5)
		{
			m_time += Time.deltaTime;
			yield return 0;
		}
		// Clearing both flags lets Update detect the next stall and start IsStuck again.
		m_stuck = false; //remember we're not stuck
		m_isStuck = false; //remember we have solved an issue	
	}

	/// <summary>
	/// Below speed 1 this returns the plain unweighted forward. Otherwise the push grows as the
	/// threat gets closer and is zero from 10 units on, e.g. at 4 units with weight 1 it is 6.
	/// </summary>
	Vector3 GetFleeForce( float weight )
	{
		Vector3 force = transform.forward;
		//if we're running, see if we can scarp the thread that is chasing us.
	  	if(m_agent.velocity.magnitude > 1)
		{
			//minimum distance from the thread
			float distance = (transform.position - menace.lastThreateningPosition).magnitude;
			//cap the distance at 10 units, 
			distance = distance > 10 ? 10 : distance;
			//current direction, away from the thread, proportional to the distance to the thread
			force = (transform.position - menace.lastThreateningPosition).normalized * Mathf.Max(0, 10 - distance) * weight;
			// Keep the force horizontal so it cannot lift the target off the ground plane.
			force.y = 0;
			Debug.DrawRay(transform.position, force, Color.red);
		}
		//return the force, overriding the forward force at some point
		return force;
	}

	//compute the direction toward the current home
	Vector3 GetHomeForce( float weight )
	{
		//no home chosen yet
		if(m_home == null)
			return Vector3.zero;

		//if the home is behind us, ignore it
		if(Vector3.Dot(m_home.position - transform.position, transform.forward) < 0)
		   return Vector3.zero;

		//otherwise, head toward the home
		Vector3 dir = (m_home.position - this.transform.position).normalized * weight;
		dir.y = 0;
		Debug.DrawRay(transform.position, dir, Color.green);
		return dir;
	}

	//direction going forward
	Vector3 GetForwardForce( float weight )
	{
		//always go give a chance to forward moves
		Vector3 force = transform.forward * Mathf.Min(1.5f, m_agent.speed * 0.5f * weight);
		// The length is capped at 1.5, e.g. speed 2 with weight 1 gives 1 and speed 8 gives 1.5.
		force.y = 0;
		Debug.DrawRay(transform.position, force, Color.black);
		return force;
	}

	//get another direction with a random effect to it. This direction is cached for the wander switch interval
	Vector3 GetWanderForce( float weight )
	{
		// Every wanderSwitchInterval seconds, pick a new point 10 units ahead, turned up to 90
		// degrees either side of our facing.
		if(m_wanderTime <= 0)
		{
			m_lastWanderPosition = m_wanderPosition;
			m_wanderPosition = transform.position + Quaternion.AngleAxis(Random.Range(-90.0f, 90.0f), Vector3.up) * (transform.forward * 10);
			m_wanderTime = wanderSwitchInterval;
		}
		// The ratio runs from 1 down to 0, so the point slides from the previous target to the new
		// one.
		Vector3 position = Vector3.Lerp(m_wanderPosition, m_lastWanderPosition, m_wanderTime / wanderSwitchInterval);
		m_wanderTime -= Time.deltaTime;
		Vector3 force = (position - transform.position) * weight;
		force.y = 0;
		Debug.DrawRay(transform.position, force, Color.white);
		return force;
	}

	//force to make our agent run away from other runners
	Vector3 GetSeparationForce( float weight )
	{
		Vector3 neighbours = Vector3.zero;
		foreach(NavAgentFlee agent in m_peers)
		{
			if(null != agent)
			{
				float distance = (transform.position - agent.transform.position).magnitude;
				// Coincident positions, including this agent itself, count as distance 10.
				// Normalizing a zero vector gives zero, so self adds nothing. A peer 2 units away
				// adds a push of 5.
				distance = distance == 0 ? 10 : distance;
				//add up all the inverse of distance to each peer, to compute a direction to flee to
				neighbours += (transform.position - agent.transform.position).normalized * (10 / distance);
			}
		}

		Vector3 force = neighbours * weight;
		force.y = 0;
		Debug.DrawRay(transform.position, force, Color.gray);
		return force;
	}

	//get a direction to go beside bridges
	Vector3 GetBridgeForce( float weight )
	{
		// Only the nearest bridge that qualifies sets the direction.
		float lastDistance = float.PositiveInfinity;
		Vector3 direction = Vector3.zero;
		foreach(ObstacleBridge bridge in m_bridges)
		{
			if(null != bridge)
			{
				//make sure we're only avoiding bridges that are at our level
				if(Mathf.Abs(bridge.transform.position.y - transform.position.y) < 2)
				{
					Vector3 destination = (bridge.transform.position - transform.position).normalized;
					// Takes the smaller of two clamped alignments: facing versus the bridge's
					// forward, and facing versus the direction to the bridge. A bridge behind us
					// or crosswise gives 0.
					float dot = Mathf.Min(Mathf.Clamp01(Vector3.Dot(transform.forward, bridge.transform.forward)), Mathf.Clamp01(Vector3.Dot(transform.forward, destination)));
					float distance = (bridge.transform.position - transform.position).magnitude * dot;
					if(distance > 0 && distance < 5 && distance < lastDistance)
					{
						lastDistance = distance;
						direction = (bridge.transform.position - transform.position).normalized * (5 / distance);
					}
				}
			}
		}
		Vector3 force = direction * weight;
		force.y = 0;
		Debug.DrawRay(transform.position, force, Color.magenta);
		return force;
	}


	/// <summary>
	/// Probes 1.5 units ahead. length is how far past the hit the probe would reach, e.g. a hit 0.5
	/// away pushes back by 1. Side probes then push away from a wall on the right or left.
	/// </summary>
	Vector3 GetWallForce( float weight )
	{
		Vector3 result = transform.forward;
		float rayLength = 1.5f;
		NavMeshHit hit;
		if(NavMesh.Raycast(transform.position, transform.position + transform.forward * rayLength, out hit, 1 << NavMesh.GetNavMeshLayerFromName("Default")))
		{
			Debug.DrawRay(transform.position, transform.forward * rayLength, Color.yellow);
			float length = rayLength - Vector3.Distance(hit.position, transform.position);
			result += -transform.forward * length;

			if(NavMesh.Raycast(transform.position, transform.position + transform.right * rayLength, out hit, 1 << NavMesh.GetNavMeshLayerFromName("Default")))
			{
				Debug.DrawRay(transform.position, transform.right * rayLength, Color.yellow);
				length = rayLength - Vector3.Distance(hit.position, transform.position);
				result += -transform.right * length;
			}
			else if(NavMesh.Raycast(transform.position, transform.position + transform.right * -rayLength, out hit, 1 << NavMesh.GetNavMeshLayerFromName("Default")))
			{
				Debug.DrawRay(transform.position, -transform.right * rayLength, Color.yellow);
				length = rayLength - Vector3.Distance(hit.position, transform.position);
				result +=  transform.right * length;
			}
			else
			{
				// With no wall on either side, we still turn right by the same amount.
				result += transform.right * length;
			}

			//only going to heading toward the thread if we are close to a wall
			float threateningDistance = Vector3.Distance(menace.lastThreateningPosition, transform.position);
			// Applies only when the threat is within 5 units and a backward ray on the Player area
			// hits something. The pull toward the threat is 5 minus its distance.
			if(threateningDistance < 5 && NavMesh.Raycast(transform.position, transform.position + transform.forward * -threateningDistance, out hit, 1 << NavMesh.GetNavMeshLayerFromName("Player")))
			{
				result += (menace.lastThreateningPosition - transform.position).normalized * (5 - threateningDistance);
			}
		}

		Debug.DrawRay(transform.position, result, Color.blue);
		// Even with no wall this returns the weighted forward, because result starts as forward.
		return result * weight;
	}

	//check if going in a direction is impeded by bridge, resulting in going somewhere in between
	bool CheckBridges(Vector3 direction, out Vector3 destination)
	{
		//check all bridges (RAIDER)
		foreach(ObstacleBridge bridge in m_bridges)
		{
			if(null != bridge)
			{
				//check if destination is shorter than bridge distance and if we're facing toward the bridge
				Vector3 dest = bridge.transform.position - transform.position;
				float distance = (bridge.transform.position - transform.position).magnitude;
				// dest is not normalized, so the 0.8 dot threshold scales with distance to the
				// bridge.
				if(distance < 4 && distance < direction.magnitude && Vector3.Dot(dest, direction) > 0.8f)
				{
					//then pick another position
					Debug.DrawRay(transform.position, dest, Color.green);
					destination = transform.position + (bridge.transform.position - transform.position);
					//and make sure to face acroos the bridge
					transform.forward = Vector3.Lerp(transform.forward, bridge.transform.forward, 10 * Time.deltaTime);
					return true;
				}
			}
		}
		// This value is only meaningful when the method returns true; callers replace it on false.
		destination = Vector3.zero;
		return false;
	}

	//switch between the homes available
	IEnumerator HomeSwitcher()
	{
		// Loops forever while any homes exist. The first pass picks a random home, and later
		// passes move to the nearest other home.
		while(homes != null && homes.Length > 0)
		{
			if(m_home == null)
			{
				m_home = homes[Random.Range(0, homes.Length)];
				yield return new WaitForSeconds(Random.Range(minHomeSwitchInterval, maxHomeSwitchInterval));
			}
			if(m_home != null)
			{
				// Starts from the current home's distance, so the current home is kept unless
				// another one is strictly nearer.
				float distance = Vector3.Distance(m_home.position, transform.position);
				Transform home = m_home;
				for(int i = 0; i < homes.Length; i++)
				{
					if(homes[i] != null && m_home != homes[i])
					{
						float dist = Vector3.Distance(homes[i].position, transform.position);
						if(distance > dist)
						{
							distance = dist;
							home = homes[i];
						}
					}
				}
				if(home != null)
				{
					m_home = home;
					yield return new WaitForSeconds(Random.Range(minHomeSwitchInterval, maxHomeSwitchInterval));
				}
			}

		}
	}

	//messages
	void OnSetMovementEnabled(bool b)
	{
		// Turns off the agent as well as this script, so pathing stops along with steering.
		m_agent.enabled = b;
		enabled = b;


	}
}
