/*
 * Leaves the state after m_TransitionAfter seconds, rewinding and stopping the animation first;
 * before then, ARStateAnim's end-of-animation check can still exit earlier.
 */
using UnityEngine;

public class ARStateAnimTimed : ARStateAnim {
    public bool m_CompleteLoop = false;
	public float m_TransitionAfter = 3f;
	
	private float m_Timer = 0;
	
	public override void Begin(int prevState) {
		base.Begin(prevState);
		m_Timer = m_TransitionAfter;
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
		// Uses scaled time, so the countdown freezes while ARStateMachine holds timeScale at 0
		// after tracking is lost.
		m_Timer -= Time.deltaTime;
		if(m_Timer <= 0) {
			anim.Rewind();
			anim.Stop();
			return m_NextState.ID;
		}
		return base.UpdateState ();
	}
}
