/*
 * Base for states driven by a StateMachine: Begin gets the previous ID, UpdateState runs each
 * frame and returns a next ID or a negative value to stay, and End gets the next ID. The ID is -1
 * until SetID or an override supplies one.
 */
using UnityEngine;

public class State : MonoBehaviour 
{
    protected int m_ID = -1;

    // State Machine parent to this
    public StateMachine stateMachine
    {
        get 
        { 
            Transform t = this.transform;
            StateMachine machine = null;
            // Checks this object first, then each parent, returning null once the root is passed.
            while (machine == null && t != null)
            {
                machine = t.GetComponent<StateMachine>(); 
                t = t.parent;
            }
            return machine;
        }
    }

    public virtual int ID
    {
        get { return m_ID; }
    }

    public virtual void Begin(int prevState)
    {
    }

	public virtual int UpdateState()
	{
		return -1;
	}

    public virtual void End(int nextState)
    {
    }
    public void SetID(int id)
    {
        m_ID = id;
    }

    // Returning true tells a UIStateMachine that the state showed or hid itself.
    public virtual bool ShowUI()
    {
        return false;
    }

    public virtual bool HideUI()
    {
        return false;
    }
    
}
