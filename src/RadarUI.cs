/*
 * Draws a radar around the player. Each treasure gets a marker sprite placed by its offset in the
 * player's local frame, and a ping plays faster as the nearest treasure gets closer. InitTreasures
 * must run before Update does any work. It builds m_uiTreasures index for index with m_treasures,
 * and UpdateTreasures removes the same index from both lists to keep that pairing.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadarUI : MonoBehaviour 
{
	[Range(1, 5000)]
	public float radius = 100;
	public Transform radarArrow;
	[Range(10, 1000)]
	public float soundDistance = 20;
	public float alphaDuration = 2;
	
	
	private Transform m_target;
	
	private List<Transform> m_treasures;
	
	private float m_uiRadius;
	
	private float m_ratio;
	
	private List<Transform> m_uiTreasures;
	
	private float m_soundDelay = 2.0f;
	
	private AudioSource m_audio;
	
	private float m_soundTime;
	
	private UIAtlas m_atlas;
	
	private bool m_treasuresDone;
	
	//----------------
	// PUBLIC METHODS
	//----------------	
	private void Awake()
	{
		m_atlas = radarArrow.GetComponent<UISprite>().atlas;
		
		// Half the background sprite's width is the radar's radius in UI units.
		m_uiRadius = transform.Find("bg").GetComponent<UISprite>().width / 2f;
		
		m_ratio = radius / m_uiRadius;
		  
		m_uiTreasures = new List<Transform>();
		
		m_audio = GetComponent<AudioSource>();
		
		m_target = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	public void UpdateTreasures(Transform treasure)
	{
		int index = m_treasures.IndexOf(treasure);
		
		if(index >= 0)
		{
			m_treasures.RemoveAt(index);
			
			Destroy(m_uiTreasures[index].gameObject);
			
			m_uiTreasures.RemoveAt(index);
		}
	}
	
	public void InitTreasures(Transform[] treasures)
	{
		m_treasures = new List<Transform>(treasures);
		
		for(int i = 0; i < m_treasures.Count; i++)
		{
			GameObject go = new GameObject("marker_" + i);
			
			go.AddComponent<UISprite>();
			
			go.GetComponent<UISprite>().atlas = m_atlas;
			
			go.GetComponent<UISprite>().spriteName = "radar_point";
			
			go.GetComponent<UISprite>().depth = 10;
			
			go.transform.parent = transform;
			
			go.transform.localPosition = Vector3.zero;
			
			go.GetComponent<UISprite>().MakePixelPerfect();
			
			m_uiTreasures.Add(go.transform);
		}
		
		m_treasuresDone = true;
	}
	
	void Update()
	{
		// PingPong over alphaDuration, divided by alphaDuration, gives an alpha that rises and
		// falls between 0 and 1; a zero duration would divide by zero, so alpha stays at 1
		// instead.
		float alpha = alphaDuration == 0 ? 1 : Mathf.PingPong(Time.time, alphaDuration) / alphaDuration;
		
		if(m_treasuresDone)
		{
			radarArrow.transform.Rotate(Vector3.forward, -1);
			
			// Gives UI units per world unit: a 100-unit UI radius and a radius of 500 give 0.2, so
			// a treasure 250 ahead sits 50 units up.
			m_ratio = m_uiRadius / radius;
			
			float minDistance = float.MaxValue;
			
			Vector3 treasurePosition = Vector3.zero;
			
			for(int i = 0; i < m_treasures.Count; i++)
			{
				treasurePosition = m_treasures[i].position;
				// Setting the treasure to the player's height makes the distance horizontal only.
				treasurePosition.y = m_target.position.y;
				
				float distance = Vector3.Distance(treasurePosition, m_target.position);
				
				Vector3 position;
				
				if(distance <= radius)
				{
					position = m_target.InverseTransformPoint(treasurePosition) * m_ratio;
					
					m_uiTreasures[i].GetComponent<UISprite>().color = Color.white;
					m_uiTreasures[i].GetComponent<UISprite>().alpha = alpha;
				}
				else
				{
					// Lerping by radius / distance stops on the radar's edge: at distance 1000 and
					// radius 500 the point is 500 away, and the marker is drawn grey.
					Vector3 rimPosition = Vector3.Lerp(m_target.position, treasurePosition, radius / distance);  
					
					position = m_target.InverseTransformPoint(rimPosition) * m_ratio;
					
					m_uiTreasures[i].GetComponent<UISprite>().color = Color.gray;
					m_uiTreasures[i].GetComponent<UISprite>().alpha = alpha;
				}
				
				m_uiTreasures[i].localPosition = new Vector3(position.x, position.z, 0f);
				
				minDistance = Mathf.Min(distance, minDistance);
			}
			
				// With soundDistance 20, a nearest treasure at 10 pings every 0.5 s, and one at 40
				// or more clamps to 2 s.
				m_soundDelay = Mathf.Clamp(minDistance / soundDistance, 0.05f , 2);
				
				m_soundTime += Time.deltaTime;			
				if(m_soundTime >= m_soundDelay)
				{
					m_audio.PlayOneShot(m_audio.clip);
					m_soundTime = 0;		
				}
		}
	}
}
