/*
 * Bridge variant that attaches a pole-specific tween component and takes its node list from the
 * Inspector instead of one destination node.
 */
using UnityEngine;

public class PoleObstacleBridge : ObstacleBridge
{
	public ObstacleNode[] nodes;

	public override ITweenObstacle GetObstacleComponent(Collider playerCollider)
	{
		return playerCollider.GetComponent<PoleTweenObstacleBridge>();
	}
	
	public override ITweenObstacle AddObstacleComponent(GameObject player)
	{
		return player.AddComponent<PoleTweenObstacleBridge>();
	}
	
	public override ObstacleNode[] GetNodes()
	{
		return nodes;
	}
}
