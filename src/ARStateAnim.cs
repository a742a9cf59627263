/*
 * Adds an animation to ARState: Begin cross-fades or queues m_AnimName over m_BlendTime, and
 * UpdateState returns the next state's ID once the Animation stops playing.
 */
using UnityEngine;

public class ARStateAnim : ARState {
	public string m_AnimName;
	public bool m_QueueAnim = false;
	
	public bool m_EndOnAnimEnd = true;
	
	public float m_BlendTime = 0.3f;
	
	public override void Begin(int prevState) {
		base.Begin(prevState);
		
		if(!string.IsNullOrEmpty(m_AnimName) && anim != null) {
			// there's some issue with the naming of animations and states and the machine
			if(m_QueueAnim) {
				anim.CrossFadeQueued(m_AnimName, m_BlendTime);
			} else {
				anim.CrossFade (m_AnimName, m_BlendTime);
			}
		}
		
	}
	
	public override int UpdateState () {
		// Requires that nothing is playing, so a looping clip never triggers this exit.
		if(m_EndOnAnimEnd && anim != null && !anim.isPlaying && m_NextState) {
			return m_NextState.ID;
		}
		return base.UpdateState ();
	}
}
