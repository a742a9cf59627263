/*
 * Sends GoToNextState to the current state of the given plane's state machine, ignoring states
 * without that method.
 */
using UnityEngine;

public class GorillaPlanes : MonoBehaviour 
{
	public ARStateMachine[] m_Planes;

	public void OnPlaneHit(int planeID)
	{
		m_Planes[planeID].CurrentState().gameObject.SendMessage("GoToNextState", SendMessageOptions.DontRequireReceiver);
	}
}
