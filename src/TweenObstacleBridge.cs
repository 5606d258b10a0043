using UnityEngine;

//carries its object through the nodes in turn, each over GetDuration with the node's ease; movement is off meanwhile
public class TweenObstacleBridge : MonoBehaviour, ITweenObstacle
{
	//----------------
	// VARIABLES
	//----------------
	protected ObstacleNode[] m_nodes;
	protected int m_index;
	protected bool m_ended;
	private Vector3 m_from;
	private float m_time;
	private string m_typeBool;

	//----------------
	// CROSSING
	//----------------
	public void Begin(ObstacleNode[] nodes, TweenAnimationType animationType)
	{
		m_nodes = nodes;
		m_index = 0;
		m_from = transform.position;
		//the first node's trigger starts the animation, else the bool named after the type
		Animator anim = GetComponentInChildren<Animator>();
		if(anim != null)
		{
			if(string.IsNullOrEmpty(nodes[0].triggerName))
				anim.SetBool(m_typeBool = animationType.ToString(), true);
			else
				anim.SetBool(nodes[0].triggerName, true);
		}
		SendMessage("OnSetMovementEnabled", false, SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
		if(m_ended || m_nodes == null)
			return;
		m_time += Time.deltaTime;
		float duration = GetDuration(m_index);
		float t = duration > 0 ? Mathf.Clamp01(m_time / duration) : 1;
		ObstacleNode node = m_nodes[m_index];
		transform.position = Vector3.Lerp(m_from, node.nodeTransform.position, Interpolate.Ease(node.easeType, t));
		if(t < 1)
			return;
		//the last node reached ends the crossing
		if(m_index < m_nodes.Length - 1)
			NextNode();
		else
			End();
	}

	protected virtual void NextNode()
	{
		m_index++;
		m_from = transform.position;
		m_time = 0;
	}

	public virtual void End()
	{
		m_ended = true;
		Animator anim = GetComponentInChildren<Animator>();
		if(anim != null && m_typeBool != null)
			anim.SetBool(m_typeBool, false);
		SendMessage("OnSetMovementEnabled", true, SendMessageOptions.DontRequireReceiver);
		Destroy(this);
	}

	//a plain crossing takes a second a node
	public virtual float GetDuration(int index)
	{
		return 1;
	}
}
