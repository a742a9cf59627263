/*
 * On the first entry since launch it loads the Tutorial scene; on every later entry it goes
 * straight to the list view state.
 */
using UnityEngine;

public class UIStateStart : State
{
	public State m_StateListView;
	private static bool g_FirstStart = true;
	public override void Begin (int prevState)
	{
		if(!g_FirstStart)
		{
			stateMachine.SetState(m_StateListView.ID);
		}
		else
		{
			g_FirstStart = false;
			Application.LoadLevelAsync("Tutorial");
		}
	}

}
