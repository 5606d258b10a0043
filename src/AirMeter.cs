#define LOGGING_INFO
using UnityEngine;

/// <summary>
/// The submarine's air, in seconds. While started it runs down with game time; each collected bubble adds
/// some back. Empty, it broadcasts EVENT_AIR_EMPTY once.
/// </summary>
public class AirMeter : MonoBehaviour
{
	//----------------
	// PUBLIC VARIABLES
	//----------------
	public float maxAir = 60;
	
	public float airPerBubble = 10;
	
	public bool started;
	
	//----------------
	// PRIVATE VARIABLES
	//----------------
	private float m_air;
	
	private void Awake()
	{
		m_air = maxAir;
		
		Messenger.AddListener(TreasureHunterEvents.EVENT_AIR_COLLECTED, OnAirCollected);
	}
	
	private void OnDestroy()
	{
		Messenger.RemoveListener(TreasureHunterEvents.EVENT_AIR_COLLECTED, OnAirCollected);
	}
	
	private void OnAirCollected()
	{
		m_air = Mathf.Min(m_air + airPerBubble, maxAir);
	}
	
	private void Update()
	{
		if(started && m_air > 0)
		{
			m_air = Mathf.Max(m_air - Time.deltaTime, 0);
			
			if(m_air == 0)
			{
				Debug.Log("Out of air");
				
				Messenger.Broadcast(TreasureHunterEvents.EVENT_AIR_EMPTY, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
	}
	
	private void OnGUI()
	{
		GUI.Label(new Rect(10, 10, 100, 20), "Air " + Mathf.RoundToInt(m_air));
	}
}
