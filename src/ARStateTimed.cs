/*
 * Counts m_TransitionAfter seconds of scaled time from Begin, then returns the next state's ID;
 * until then UpdateState returns -1.
 */
using UnityEngine;

public class ARStateTimed : ARState {
	public float m_TransitionAfter = 3f;
	
	private float m_Timer = 0;

	public override void Begin(int prevState) {
		base.Begin(prevState);

		m_Timer = m_TransitionAfter;
	}
	
	public override int UpdateState () {
		m_Timer -= Time.deltaTime;
		
		if(m_Timer <= 0) {
			return m_NextState.ID;
		}
		
		return -1;
	}
}
