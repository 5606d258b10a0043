/*
 * Places treasures at random spawn points and counts how many are collected. Awake gathers every
 * TreasureSpawnPoint and limits numTreasures below their count. Dispatch then puts one treasure at
 * each chosen point and destroys all the markers. Start runs after every Awake and hands the
 * treasures to the radar. Each found-treasure message raises the count, and when the count matches
 * numTreasures it broadcasts that all were found.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureSpawnPoints : MonoBehaviour 
{
	//----------------
	// PUBLIC VARIABLES
	//----------------
	
	public GameObject treasurePrefab;
	
	public int numTreasures = 5;
	
	
	//----------------
	// PRIVATE VARIABLES
	//----------------
	List<TreasureSpawnPoint> m_spawnPoints = new List<TreasureSpawnPoint>();
		
	private Transform[] m_treasures;
	
	TreasureSpawnPoint[] spawnPoints;
	
	private int m_treasuresCollected;
		
	//----------------
	// PUBLIC METHODS
	//----------------
	public int TreasuresCollected
	{
		get
		{
			return m_treasuresCollected;
		}
	}
	
	//----------------
	// PRIVATE METHODS
	//----------------
	private void Awake()
	{
		Messenger.AddListener(TreasureHunterEvents.EVENT_FOUND_TREASURE, OnFoundTreasure);
		
		spawnPoints = FindObjectsOfType(typeof(TreasureSpawnPoint)) as TreasureSpawnPoint[];
		
		m_spawnPoints.AddRange(spawnPoints);
		
		// The cap keeps at least one point spare: 5 points with numTreasures 5 leave 4 treasures,
		// while 6 points keep 5.
		if(numTreasures >= m_spawnPoints.Count)
		{
			numTreasures = m_spawnPoints.Count - 1;
		}
		
		Dispatch();
	}
	
	
	
	private void OnDestroy()
	{
		Messenger.RemoveListener(TreasureHunterEvents.EVENT_FOUND_TREASURE, OnFoundTreasure);
	}
	
	private void Start()
	{
		RadarUI ui = FindObjectOfType<RadarUI>();
		
		if(ui) ui.InitTreasures(m_treasures);
	}
	
	private void OnFoundTreasure()
	{
		m_treasuresCollected++;
		
		if(m_treasuresCollected == numTreasures)
		{
			Messenger.Broadcast(TreasureHunterEvents.EVENT_FOUND_ALL_TREASURES, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}
	
	private void Dispatch()
	{
		m_treasures = new Transform[numTreasures];
		
		for(int i = 0; i < numTreasures; i++)
		{
			// Shuffling, then taking and removing index 0, uses each point at most once.
			ListExtensions.Shuffle(m_spawnPoints);
			
			GameObject go = Instantiate(treasurePrefab) as GameObject;
			
			go.transform.parent = transform;
			
			// The marker's local values are applied under this object, because the treasure is
			// parented here.
			go.transform.localPosition = m_spawnPoints[0].transform.localPosition;
			
			go.transform.localRotation = m_spawnPoints[0].transform.localRotation;
			
			m_treasures[i] = go.transform;
			
			m_spawnPoints.RemoveAt(0);
		}
		
		// Destroy all other spawn points
		for(int j = 0; j < spawnPoints.Length; j++)
		{
			Destroy(spawnPoints[j].gameObject);
		}
		
		m_spawnPoints = null;
	}	
}
