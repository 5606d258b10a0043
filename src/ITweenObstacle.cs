//a crossing of an obstacle, on the object that crosses
public interface ITweenObstacle
{
	void Begin(ObstacleNode[] nodes, TweenAnimationType animationType);
}
