/*
 * Plays the tutorial animation, moves to the next state once it stops, and starts loading the Menu
 * scene when the state ends.
 */
using UnityEngine;

public class UIStateTutorial : State
{
	public State m_NextState;
	public Animation m_Animation;

	public override void Begin (int prevState)
	{
		m_Animation.Play();
	}

	public override int UpdateState ()
	{
		if(!m_Animation.isPlaying)
		{
			return m_NextState.ID;
		}
		return base.UpdateState ();
	}

	public override void End (int nextState)
	{
		Application.LoadLevelAsync("Menu");
	}
}
