/*
 * Marks a spot where a treasure may be placed; it carries no data.
 */
using UnityEngine;

public class TreasureSpawnPoint : MonoBehaviour 
{
		
}
