/*
 * Cycles a geyser between emitting and idle, and acts on the player only while it emits. Start
 * picks the first phase; ParticlesCoroutine then loops, on for delay_on seconds and off for
 * delay_off seconds, and keeps m_isEmitting in step with the particles. The trigger callbacks read
 * that flag. With slowDown set, entering slows the submarine through SlowDownOnCollision.
 * Otherwise the player is pushed along the geyser's up axis on every stay.
 */
using UnityEngine;
using System.Collections;

public class DeepSeaGeyser : MonoBehaviour 
{
	//----------------
	// PUBLIC VARIABLES
	//----------------
		
	public ParticleSystem particles;
	
	public bool slowDown = true;
	
	public float force = 5.0f;
	
	public float delay_on;
	
	public float delay_off;
	
	public bool startOn = true;
	
	//----------------
	// PRIVATE VARIABLES
	//----------------	
	private SlowDownOnCollision m_slowDown;
	
	/// <summary>
	/// Both trigger callbacks read this flag, so an idle geyser neither slows nor pushes.
	/// </summary>
	private bool m_isEmitting = true;
		
	private void Awake()
	{
		m_slowDown = GetComponent<SlowDownOnCollision>();
	}
	
	// Use this for initialization
	void Start () 
	{		
		if(startOn)
		{
			StartCoroutine("ParticlesCoroutine");
		}
		else
		{
			StartCoroutine("ParticlesOffCoroutine");
		}
	}
	
	//----------------
	// PRIVATE METHODS
	//----------------	
	
	private IEnumerator ParticlesCoroutine()
	{
		yield return new WaitForSeconds(delay_on);
		particles.Stop();
		
		m_isEmitting = false;
		
		yield return new WaitForSeconds(delay_off);
		particles.Play();
		
		m_isEmitting = true;
		
		// Restarts the cycle with a new run, and this one ends.
		StartCoroutine("ParticlesCoroutine");
	}
	
	private IEnumerator ParticlesOffCoroutine()
	{
		particles.Stop();
		
		m_isEmitting = false;
		yield return new WaitForSeconds(delay_off);
		particles.Play();
		
		m_isEmitting = true;
		
		StartCoroutine("ParticlesCoroutine");
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if(other.gameObject.CompareTag("Player") && m_isEmitting && slowDown)
		{
			m_slowDown.SlowDown();
		}
	}
	
	void OnTriggerStay(Collider other) 
	{
		if(!slowDown)
		{
			if(other.gameObject.CompareTag("Player") && m_isEmitting)
			{
				// The force is force × 100 on each stay callback, so a force of 5 gives 500 along
				// transform.up.
				other.gameObject.rigidbody.AddForce(transform.up * 100 * force);
			}
		}
	}
	
}
