/*
 * Advances on a Fire1 press, or on its release when m_OnButtonUp is set; otherwise ARStateAnim's
 * animation-end exit still applies.
 */
using UnityEngine;

public class ARStateTouch : ARStateAnim {
	public bool m_OnButtonUp = false; 
	
	public override void Begin (int prevState)
	{
		base.Begin (prevState);
	}

	public override int UpdateState ()
	{
		if(m_OnButtonUp && Input.GetButtonUp("Fire1") ||
		   !m_OnButtonUp && Input.GetButtonDown("Fire1")) {
			return m_NextState.ID;
		}					
		
		return base.UpdateState ();
	}

	public override void End (int nextState)
	{
		base.End (nextState);
	}
}
