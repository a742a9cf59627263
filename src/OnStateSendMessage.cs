/*
 * Relays a state's begin and end messages, with the same State argument, to a list of other
 * objects so they can react to the state too.
 */
using UnityEngine;

public class OnStateSendMessage : MonoBehaviour 
{
	public GameObject[] m_Objects;
    public string m_AdditionalMessage;
	
	private void OnStateBegin(State state)
	{
		foreach (GameObject go in m_Objects)
		{
			go.SendMessage("OnStateBegin", state, SendMessageOptions.DontRequireReceiver);
            // Only on begin, an extra parameterless message is also sent to each object; a null or
            // empty name skips it.
            if (!string.IsNullOrEmpty(m_AdditionalMessage))
            {
                go.SendMessage(m_AdditionalMessage, SendMessageOptions.DontRequireReceiver);
            }
		}
	}

	private void OnStateEnd(State state)
	{
		foreach (GameObject go in m_Objects)
		{
			go.SendMessage("OnStateEnd", state, SendMessageOptions.DontRequireReceiver);
		}
	}
}
