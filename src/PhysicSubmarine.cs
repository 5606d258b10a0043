/*
 * Drives the player submarine from InputManager. FixedUpdate turns input into yaw (m_turn) and
 * pitch (m_upAndDown), eases maxSpeed back to its starting value and keeps altitude inside
 * minMaxAltitude. Update applies those angles, thrusts forward and caps velocity. The coroutines
 * share m_onRotation and m_onSlowDown, so only one turn or roll and one slowdown run at a time,
 * and a turn or roll suspends steering and thrust.
 */
using UnityEngine;
using System.Collections;

public class PhysicSubmarine : PhysicsVehicleBase 
{
	//----------------
	// PUBLIC VARIABLES
	//----------------
	
	public float smoothTurn = 30;
	
	public float smoothSteerForce = 5;
	
	public Vector2 minMaxAltitude = new Vector2(0, 100f);
	
	public Transform[] engines;
	
	public Transform submarine;
	
	public ParticleSystem[] particles;
	
	public float m_turn;
	
	public float m_upAndDown;
	
	public float maxSpeed = 50;
		
	public float upDownAngle = 30;
	
	//----------------
	// PRIVATE VARIABLES
	//----------------
	
	private bool m_jump;
	
	private bool m_inputEnabled = true;
	
	/// <summary>
	/// Keeps the inspector maxSpeed from Awake, so the public maxSpeed can be lowered by slowdowns
	/// and eased back to it.
	/// </summary>
	private float m_maxSpeed;
	
	private float m_time;
	
	private float m_slowDownTime;
	
	private bool m_onRotation;
	
	private bool m_onSlowDown;
	
	private InputManager m_input;
	
	private PhysicsVehicleBoost m_vehicleBoost;
	
	//----------------
	// PUBLIC METHODS
	//----------------	
	public bool InputEnable
	{
		get 
		{
			return m_inputEnabled;
		}
		set
		{
			m_inputEnabled = value;
		}
	}	
	
	public float MaxSpeed
	{
		get 
		{
			return m_maxSpeed;
		}
	}
	
	/// <summary>
	/// Ignored while a slowdown runs; duration and target speed travel as one Vector2 because a
	/// coroutine started by name takes one argument.
	/// </summary>
	public void OnSlowDown(float duration, float reachSpeed)
	{
		if(!m_onSlowDown)
		{
			StartCoroutine("SlowDown", new Vector2(duration, reachSpeed));
		}
	}
	
	void Awake () 
	{
		// Calculate our centerOfMass
		if(centerOfMass == null)
		{
			centerOfMass = transform.FindChild("CenterOfMass");
			rigidbody.centerOfMass = centerOfMass.localPosition;
		}
		
		m_vehicleBoost = GetComponent<PhysicsVehicleBoost>();
		
		m_input = GetComponent<InputManager>();
		
		m_maxSpeed = maxSpeed;
		
		Messenger.AddListener("SubRotation", OnRotation);
	}
	
	void OnDestroy()
	{
		Messenger.RemoveListener("SubRotation", OnRotation);
	}
	
	void FixedUpdate()
	{
		if(m_inputEnabled && m_input != null)
		{
			if(!m_onRotation)
			{
				if(Mathf.Abs(m_input.GetHorizontalInput()) > 0)
				{
					// With smoothTurn 30 and full input at a 0.02 s step, the yaw grows by 0.6
					// degrees per step.
					m_turn += m_input.GetHorizontalInput() * Time.fixedDeltaTime * smoothTurn;
				}
				
				// A yaw of ±360 faces the same way as 0, so resetting it keeps the value bounded.
				if(m_turn >= 360 || m_turn <= -360)
				{
					m_turn = 0;
				}
				
				if(Mathf.Abs(m_input.GetVerticalInput()) > 0)
				{
					m_upAndDown += m_input.GetVerticalInput() * Time.fixedDeltaTime * smoothTurn;
				}
				else
				{
					// With no vertical input, the pitch eases back toward level.
					m_upAndDown = Mathf.Lerp(m_upAndDown, 0, Time.fixedDeltaTime * smoothSteerForce);
				}		
				
				m_upAndDown = Mathf.Clamp(m_upAndDown, -upDownAngle, upDownAngle);
			}
			
			if(!m_onSlowDown)
			{
				// Each step closes a fixedDeltaTime fraction of the gap to the original top speed,
				// so the recovery slows as it nears that speed.
				maxSpeed = Mathf.Lerp(maxSpeed, m_maxSpeed, Time.fixedDeltaTime);
			}
		}	

		transform.position = new Vector3(transform.position.x, Mathf.Clamp(transform.position.y, minMaxAltitude.x, minMaxAltitude.y), transform.localPosition.z);
	}
	
	void Update()
	{
		if(m_input.GetKeyDown(KeyCode.Space) && !m_onRotation)
		{
			StartCoroutine("ReverseDirection");
		}
		
		transform.rotation = Quaternion.AngleAxis(m_turn, Vector3.up) * Quaternion.AngleAxis(-m_upAndDown, Vector3.right);
		
		if(!m_onRotation)
		{
			rigidbody.AddForce(transform.forward * rigidbody.mass * enginePower * forceMultiplier * Time.deltaTime);
		}
		
		// Keeps the direction of travel and caps only the speed.
		rigidbody.velocity = rigidbody.velocity.normalized * Mathf.Clamp(rigidbody.velocity.magnitude, 0, maxSpeed);
	}
	
	private void OnRotation()
	{
		if(!m_onRotation)
		{
			StartCoroutine("RotationOnForward");
		}
	}
	
	private IEnumerator SlowDown(Vector2 param)
	{
		m_slowDownTime = 0;
		
		m_onSlowDown = true;
		
		while(m_slowDownTime < param.x)
		{
			m_slowDownTime += Time.deltaTime;
			
			// The lerp fraction grows to 1 as the elapsed time reaches the duration, so maxSpeed
			// ends at the target speed.
			maxSpeed = Mathf.Lerp(maxSpeed, param.y, m_slowDownTime / param.x);
			
			yield return 0;
		}
		
		m_onSlowDown = false;
	}
	
	private IEnumerator ReverseDirection()
	{
		m_onRotation = true;
		m_time = 0;
		
		float turn = m_turn;
		
		while(m_time < 1f)
		{
			m_time += Time.deltaTime;

			// The target is 180 degrees from the starting yaw: a start of 200 goes to 20, and a
			// start of 90 goes to 270.
			if(turn > 180f)
			{
				m_turn = Mathf.Lerp(m_turn, turn - 180f, m_time);
			}
			else
			{
				m_turn = Mathf.Lerp(m_turn, turn + 180f, m_time);
			}
			
			yield return 0;
		}
		
		m_onRotation = false;
	}
	
	private IEnumerator RotationOnForward()
	{
		m_onRotation = true;
		m_time = 0;
		
		while(m_time < 1f)
		{
			m_time += Time.deltaTime;
			
			// Rolls the model child a full turn about its forward axis over about one second,
			// leaving the body's own heading untouched.
			submarine.localRotation = Quaternion.Euler(Vector3.Lerp(Vector3.zero, Vector3.forward * 360, m_time));
			
			yield return 0;
		}
		
		m_onRotation = false;
	}
}
