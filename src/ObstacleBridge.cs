/*
 * A trigger volume that, while the player with input enabled or an enemy stays inside facing
 * roughly along its forward axis, attaches a tween component to that object, broadcasts
 * CreateObject, starts the tween on the nodes and plays a sound chosen by animation type.
 * Subclasses change the component and nodes through the three overrides.
 */
using UnityEngine;

public class ObstacleBridge : AbstractObstacleBridge
{
	public TweenAnimationType animationType;
	public Transform destination;
	public ParticleSystem system;
	private Transform m_player;
	private CharacterMovement movement;

	//find the player
	void Start()
	{
		m_player = GameObject.FindWithTag("Player").transform;
		movement = GameObject.FindWithTag("Player").GetComponent<CharacterMovement>();
	}

	void OnTriggerStay(Collider other)
	{
		if((other.CompareTag("Player") && movement.inputEnabled) || other.CompareTag("Enemy"))
		{
			// Passes when the facing dot exceeds 0.6; e.g. 45 degrees off gives about 0.71, so 1 -
			// 0.71 = 0.29 < 0.4.
			float dot = 1 - Mathf.Clamp01(Vector3.Dot(transform.forward, other.transform.forward));
			if(dot < 0.4f)
			{
				ITweenObstacle bridge = GetObstacleComponent(other);
				// Only the first frame inside starts the tween; later frames find the component
				// already attached and do nothing.
				if(bridge == null)
				{
					bridge = AddObstacleComponent(other.gameObject);
					BroadcastMessage("CreateObject", SendMessageOptions.DontRequireReceiver);
					bridge.Begin(GetNodes(), animationType);
					Audio();
				}
			}
		}
	}

	public override ITweenObstacle GetObstacleComponent(Collider playerCollider)
	{
		return playerCollider.GetComponent<TweenObstacleBridge>();
	}

	public override ITweenObstacle AddObstacleComponent(GameObject player)
	{
		return player.AddComponent<TweenObstacleBridge>();
	}

	public override ObstacleNode[] GetNodes()
	{
		ObstacleNode[] nodes = new ObstacleNode[1];
		nodes[0] = new ObstacleNode();
		nodes[0].nodeTransform = destination;
		return nodes;
	}

	void Update()
	{
		if(system && m_player)
		{
			float dot = 1 - Mathf.Clamp01(Vector3.Dot(transform.forward, m_player.forward));
			// Gravity rises with distance past 5 units and with facing away; e.g. 10 units away
			// and aligned gives max(0.5, 0) = 0.5.
			system.gravityModifier = Mathf.Max(Mathf.Clamp01((Vector3.Distance(transform.position, m_player.position) - 5) / 10), dot);
		}
	}

	void Audio()
	{
		ThiefRaidAudio.AudioEnum sound;
		if(animationType == TweenAnimationType.PoleJump)
		{
			sound = ThiefRaidAudio.AudioEnum.PoleSlide;
		}
		else if(animationType == TweenAnimationType.Roll)
		{
			sound = ThiefRaidAudio.AudioEnum.Dodging;
		}
		else if(animationType == TweenAnimationType.SlideOverBack || animationType == TweenAnimationType.SlideOverBelly)
		{
			sound = ThiefRaidAudio.AudioEnum.Slidding;
		}
		else
		{
			sound = ThiefRaidAudio.AudioEnum.jumping;
		}
		Messenger<ThiefRaidAudio.AudioEnum, string>.Broadcast("Audio", sound, null, MessengerMode.DONT_REQUIRE_LISTENER);
	}

}

[System.Serializable]
public class ObstacleNode
{
	public float loopTime;
	public string triggerName;
	public float animLength;
	public Transform nodeTransform;
	public Interpolate.EaseType easeType;
}
