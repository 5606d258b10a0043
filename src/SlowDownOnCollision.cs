/*
 * Applies a slowdown hit to the scene's PhysicSubmarine. It lowers the sub's top speed toward
 * slowDownMaxSpeed over delayToNormalSpeed seconds and jolts the visible model with punch tweens.
 * When autoDestruct is set, it also removes this object after the same delay.
 */
using UnityEngine;
using System.Collections;

public class SlowDownOnCollision : MonoBehaviour 
{
	public float slowDownEnginePower;
	
	public float slowDownMaxSpeed;
	
	public float delayToNormalSpeed;
	
	public bool autoDestruct;
	
	private PhysicSubmarine m_submarine;
	
	private GameObject m_tweenTarget;
	
	private void Awake()
	{
		m_submarine = FindObjectOfType(typeof(PhysicSubmarine)) as PhysicSubmarine;
		
		m_tweenTarget = m_submarine.submarine.gameObject;
	}
	
	public void SlowDown()
	{
		// The submarine ignores this call while a slowdown is already running, but the punch still
		// plays.
		m_submarine.OnSlowDown(delayToNormalSpeed, slowDownMaxSpeed);
		
		if(autoDestruct)
		{
			StartCoroutine("AutoDestroy");
		}
		
		iTween.PunchRotation(m_tweenTarget, iTween.Hash("amount", new Vector3(-20, 0, 0), "time", 2f, "islocal", true));
		iTween.PunchPosition(m_tweenTarget, iTween.Hash("amount", new Vector3(5, 0, 0), "time", 2f, "islocal", true));
	}
	
	private IEnumerator AutoDestroy()
	{
		yield return new WaitForSeconds(delayToNormalSpeed);
		
		Destroy(gameObject);
	}
}
