/*
 * Attack state that records the active hit zone on entry and bumps a hit count shared by all
 * attack states; once the base returns a state ID and three or more hits are counted it goes to
 * victory instead, and on exit it advances the hit plane's state machine and clears its zone.
 */
using UnityEngine;

public class ARStateGorillaAttack : ARStateAnim
{
	public GorillaPlanes m_Planes;
	public ARStateAnim m_VictoryState;

	private int m_HitPlaneID;
	/// <summary>
	/// Static, so every attack state adds to one count; destroying any instance resets it to zero.
	/// </summary>
	private static int m_NumPlanesHit = 0;

	private void OnDestroy()
	{
		m_NumPlanesHit = 0;
	}

	public override void Begin (int prevState)
	{
		base.Begin (prevState);

		m_HitPlaneID = GorillaHitZone.activeHitZone;
		m_NumPlanesHit++;
	}

	public override int UpdateState ()
	{
		int result = base.UpdateState ();
		if(result >= 0)
		{
			if(m_NumPlanesHit >= 3)
			{
				return m_VictoryState.ID;
			}
		}
		return result;
	}

	public override void End (int nextState)
	{
		// On plane model destroyed
		m_Planes.OnPlaneHit(m_HitPlaneID);

		// Remove FX
		GorillaHitZone.OnPlaneDestroyed(m_Planes.m_Planes[m_HitPlaneID].gameObject, m_HitPlaneID);

		base.End (nextState);
	}
}
