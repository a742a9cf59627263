/*
 * Idle state that, after a random 4 to 6 seconds with no hit zone active, jumps to a randomly
 * chosen extended idle state; otherwise the inherited idle logic handles attacks and misses.
 */
using UnityEngine;

public class ARStateGorillaIdleLoop : ARStateGorillaIdle 
{
	private float m_IdleTimer = 0;
	public ARState[] m_ExtendedIdleStates;
	public override void Begin (int prevState)
	{
		base.Begin (prevState);
		m_IdleTimer = Random.Range(4.0f, 6.0f);
	}

	public override int UpdateState ()
	{
		m_IdleTimer -= Time.deltaTime;
		if(m_IdleTimer <= 0)
		{
			if (GorillaHitZone.activeHitZone < 0)
			{
				int state = Random.Range(0, m_ExtendedIdleStates.Length);
				return m_ExtendedIdleStates[state].ID;
			}
		}

		return base.UpdateState ();
	}
}
