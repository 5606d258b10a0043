using UnityEngine;

public class PoleTweenObstacleBridge : TweenObstacleBridge
{
	public override void End()
	{
		//remember it's over
		m_ended = true;

		//if there's an animator, start going to the next part
		Animator anim = GetComponentInChildren<Animator>();
		if(anim != null)
		{
			// m_index - 1 is the node just finished; the length check only bounds it from above.
			if(m_nodes.Length > m_index - 1 && m_nodes[m_index - 1] != null)
			{
				//cancel actual animation before launching a new one
				anim.SetBool(m_nodes[m_index - 1].triggerName, false);
			}
			//start next animation
			if(m_nodes.Length > m_index && m_nodes[m_index] != null)
			{
				//trigger next one
				anim.SetBool(m_nodes[m_index].triggerName, true);
			}
		}

		//if this was the last anim, let's stop it, otherwise kill it after the next anim is over
		if(m_nodes.Length > m_index  && m_nodes[m_index] != null)
		{
			// The component removes itself after the next node's animation length.
			Invoke("Kill", m_nodes[m_index].animLength);
		}
		//enable movement again
		SendMessage("OnSetMovementEnabled", true, SendMessageOptions.DontRequireReceiver);
	}

	//kill the script, the animation and that's it
	void Kill()
	{
		Animator anim = GetComponentInChildren<Animator>();
		if(anim != null)
		{
			if(m_nodes.Length > m_index - 1 && m_nodes[m_index - 1] != null)
			{
				// Clears the last node's trigger whatever m_index is.
				anim.SetBool(m_nodes[m_nodes.Length - 1].triggerName, false);
			}
		}
		Destroy(this);
	}

	//switch between animations
	protected override void NextNode ()
	{
		//reset the Tween system, and move on to next node
		base.NextNode ();
		Animator anim = GetComponentInChildren<Animator>();
		if(anim != null)
		{
			//same as above
			if(m_nodes.Length > m_index - 1 && m_nodes[m_index - 1] != null)
			{
				anim.SetBool(m_nodes[m_index - 1].triggerName, false);
			}
			if(m_nodes.Length > m_index && m_nodes[m_index] != null)
			{
				anim.SetBool(m_nodes[m_index].triggerName, true);
			}
		}
	}

	//get remaining duration of the tween
	public override float GetDuration (int index)
	{
		if(m_nodes.Length > index && m_nodes[index] != null)
		{
			//if we have a loop, keep looping, otherwise prepare to move on to next one
			ObstacleNode node = m_nodes[index];
			// A non-zero loopTime takes precedence over animLength. An index out of range gives 0.
			if(node.loopTime != 0)
			{
				return node.loopTime;
			}
			return node.animLength;
		}
		return 0;
	}
}
