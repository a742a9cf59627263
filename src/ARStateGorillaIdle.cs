using UnityEngine;

public class ARStateGorillaIdle : ARStateAnim {
	public ARStateAnim[] m_AttackStates;
	public ARStateAnim m_MissState;
	public UILabel m_UI;

	public override void Begin (int prevState)
	{
		base.Begin (prevState);
	}

	public override int UpdateState ()
	{
		int hitID = GorillaHitZone.activeHitZone;

		// Hitting a plane
		m_UI.gameObject.SetActive(hitID >= 0);

		// Holding Fire1 is enough to fire. With no active zone it plays the miss state.
		if(Input.GetButton("Fire1"))
		{
			if(hitID >= 0)
			{
				// Attacking
				return m_AttackStates[hitID].ID;
			}
			else
			{
				// Attacking but no plane to attack
				return m_MissState.ID;
			}
		}

		// No plane to attack
		return base.UpdateState ();
	}

	public override void End (int nextState)
	{
		m_UI.gameObject.SetActive(false);

		base.End (nextState);
	}
}
