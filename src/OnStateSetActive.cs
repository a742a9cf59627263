/*
 * Sets listed objects and their children active or inactive when a state begins, and can flip them
 * back when it ends.
 */
using UnityEngine;

public class OnStateSetActive : MonoBehaviour {

	public GameObject[] m_Objects;
	public bool m_ActiveState;
	public bool m_DoReverseOnExit;

	private void OnStateBegin(State state)
	{
		foreach (GameObject go in m_Objects)
		{
			go.SetActiveRecursively(m_ActiveState);
		}
	}
	private void OnStateEnd(State state)
	{
		// Without the reverse flag the objects keep the begin setting after the state ends.
		if (m_DoReverseOnExit)
		{
            foreach (GameObject go in m_Objects)
			{
                go.SetActiveRecursively(!m_ActiveState);
			}
		}
	}

}
