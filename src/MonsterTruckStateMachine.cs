/*
 * Routes pedal messages into state changes: pressing starts accelerating from idle or
 * decelerating, releasing starts decelerating from accelerating or driving; other states ignore
 * them.
 */
using UnityEngine;

public class MonsterTruckStateMachine : ARStateMachine 
{
	public State m_StateIdle;
	public State m_StateAccelerate;
	public State m_StateDrive;
	public State m_StateDeccelerate;
	

	
	void OnPressPedal()
	{
		if( m_CurrentStateID == m_StateIdle.ID || m_CurrentStateID == m_StateDeccelerate.ID )
		{
			SetState(m_StateAccelerate.ID);
		}
	}
	
	void OnReleasePedal()
	{
		if( m_CurrentStateID == m_StateAccelerate.ID ||m_CurrentStateID == m_StateDrive.ID)
		{
			SetState(m_StateDeccelerate.ID);
		}
	}
}
