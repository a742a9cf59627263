/*
 * On click, finds the nearest StateMachine on this object or an ancestor and switches it to the
 * linked state.
 */
using UnityEngine;

public class UIButtonGoToState : MonoBehaviour {

    public State m_State;

    private StateMachine stateMachine
    {
        get
        {
            for (Transform t = this.transform; t != null; t = t.parent)
            {
                StateMachine machine = t.GetComponent<StateMachine>();
                if (machine != null)
                {
                    return machine;
                }
            }
            return null;
        }
    }

    private void OnClick()
    {
        // SetState throws KeyNotFoundException if the linked state's ID is not registered with
        // that machine.
        stateMachine.SetState(m_State.ID);
    }


}
