/*
 * Spawns a school of sharks around this object and keeps them orbiting until the player first
 * enters its trigger. Each shark gets a random radius and speed from the ranges and sits 25 units
 * higher than the last. On entry the submarine is slowed and the player's forward is broadcast, so
 * every shark flees that way. Orbiting never resumes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SharkBunch : MonoBehaviour 
{
	public GameObject sharkPrefab;
	
	[Range(1, 5)]
	public int numSharks = 3;
	
	[MinMaxSlider(1, 50)]	
	public Vector2 rangeRadius = new Vector2(3, 5);
	
	[MinMaxSlider(0, 1)]
	public Vector2 rangeSpeed = new Vector2(0.05f, 0.2f);
	
	private List<DeepSeaShark> m_sharks = new List<DeepSeaShark>();
	
	private float m_speedScale = 5.0f;
	
	private float m_time;
	
	private bool m_inRange;
	
	private SlowDownOnCollision m_slowDown;
	
	void Awake()
	{
		m_slowDown = GetComponent<SlowDownOnCollision>();
		
		float yPos = 0;
		for(int i = 0; i < numSharks; i++)
		{
			GameObject go = Instantiate(sharkPrefab) as GameObject;
			
			go.transform.parent = transform;
			
			go.transform.localPosition = Vector3.zero;
			
			go.transform.localRotation = Quaternion.identity;
			
			// Init must run here, before any Move call in Update, since it sets each shark's speed
			// and direction.
			go.GetComponent<DeepSeaShark>().Init(Random.Range(rangeRadius.x, rangeRadius.y), Random.Range(rangeSpeed.x, rangeSpeed.y), yPos);
			
			yPos += 25f;
			
			m_sharks.Add(go.GetComponent<DeepSeaShark>());
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!m_inRange)
		{
			for(int i = 0; i < numSharks; i++)
			{
				m_sharks[i].Move();
			}
		}
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if(other.gameObject.tag == "Player")
		{
			m_inRange = true;
			
			m_slowDown.SlowDown();
			
			Messenger<Vector3>.Broadcast(TreasureHunterEvents.SHARKS_FLEEING, other.transform.forward);
		}
	}
}
