/*
 * Fits the list clip panel to the screen and switches to the load state when a child sends
 * OnLoadScene.
 */
using UnityEngine;

public class UIStateListView : State
{
	public State m_StateLoad;
	public UIPanel m_ListViewClipPanel;

	private void Start()
	{
		Vector4 clip = m_ListViewClipPanel.clipRange;
		float ratio = 640.0f/Screen.width;
		// For a 1280x720 screen, ratio is 0.5, so the height is 260 and the centre y is -130.
		clip.w = ratio * Screen.height - 100;
		clip.y = -0.5f * clip.w;
		m_ListViewClipPanel.clipRange = clip;
	}

	private void OnLoadScene()
	{
		stateMachine.SetState(m_StateLoad.ID);
	}
}
