/*
 * Collects the treasure on player contact: it drops its radar marker, announces a found treasure
 * and an air pickup without requiring listeners, and destroys itself.
 */
using UnityEngine;

public class TreasureCollector : MonoBehaviour 
{
	void OnTriggerEnter(Collider other) 
	{
		if (other.CompareTag("Player"))
		{
			FindObjectOfType<RadarUI>().UpdateTreasures(transform);
		
			Messenger.Broadcast(TreasureHunterEvents.EVENT_FOUND_TREASURE, MessengerMode.DONT_REQUIRE_LISTENER);
			
			// Add an Air bubble too
			Messenger.Broadcast(TreasureHunterEvents.EVENT_AIR_COLLECTED, MessengerMode.DONT_REQUIRE_LISTENER);
					
			Destroy(gameObject);
		}
	}
}
