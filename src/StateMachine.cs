/*
 * Runs the State components found under this object, keyed by integer ID, with at most one current
 * at a time. Awake collects and disables every state, Start enters the initial one, and each
 * Update asks the current state for a next ID and switches when it is zero or more. A switch ends
 * and disables the old state before enabling and beginning the new one. An ID of -1 means no
 * current state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StateMachine : MonoBehaviour
{
    public bool m_StartInitialState = true;
    public bool m_AutoGenerateIDs;
    public State m_InitialState;

    private Dictionary<int, State> m_States;
    protected int m_CurrentStateID;

    public event Action<int> onStateBegin = (int a) => { return; };
    public event Action<int> onStateEnd = (int a) => { return; };

    // Use this for initialization
    protected virtual void Awake()
    {
        // Create State Storage
        m_States = new Dictionary<int, State>();
        // -1 marks no current state; Update and CurrentState test for negative values.
        m_CurrentStateID = -1;
        // Find all states
        State[] states = this.GetComponentsInChildren<State>();
        foreach (State state in states)
        {
            AddState(state);
        }
        // All states should start disabled
        foreach (State state in m_States.Values)
        {
            // Done after all states are added so none is active before Start enters the initial
            // one.
            SetStateEnabled(state,false);
        }
    }

    protected virtual void Start()
    {
        // With the flag off, or no initial state set, the machine has no current state until
        // SetState is called.
        if (m_StartInitialState && m_InitialState != null)
        {
            // Send Begin Msg to State
            SetState(m_InitialState.ID);
        }
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // Update Current State
        if (m_CurrentStateID >= 0)
        {
            // Do Updates
            int newState = m_States[m_CurrentStateID].UpdateState();
            // Any non-negative return goes to SetState: returning the current ID changes nothing
            // there, and an unknown ID throws.
            if (newState >= 0)
            {
                // New State, Transition
                SetState(newState);
            }
        }
    }

    // Go to new state
    public virtual void SetState(int newStateID)
    {
        if (m_States.ContainsKey(newStateID))
        {
            // State exists, end the last one
            if (newStateID != m_CurrentStateID)
            {
                // End current state
                if (m_CurrentStateID >= 0)
				{
                    // End the current
                    State currState = m_States[m_CurrentStateID];
                    // End order is the OnStateEnd message to the state's object, the onStateEnd
                    // event, End, then disabling.
                    currState.gameObject.SendMessage("OnStateEnd", currState, SendMessageOptions.DontRequireReceiver);
                    this.onStateEnd(m_CurrentStateID);
                    currState.End(newStateID);
                    SetStateEnabled(currState, false);
				}
				
                // Start the new state
                int lastStateID = m_CurrentStateID;
                // The current ID changes before Begin, and Begin receives the old ID, which is -1
                // on the first entry.
                m_CurrentStateID = newStateID;
                State newState = m_States[newStateID];
                // Enabled before Begin and the OnStateBegin message, so the state's object is
                // active when they run.
                SetStateEnabled(newState, true);
                newState.Begin(lastStateID);
                newState.gameObject.SendMessage("OnStateBegin", newState, SendMessageOptions.DontRequireReceiver);
                this.onStateBegin(newStateID);
            }
        }
        else
        {
            throw new KeyNotFoundException("State with id " + newStateID + " does not exist!");
        }
    }


    public void AddState(State state)
    {
        if (m_AutoGenerateIDs)
        {
            // Example: with three states already stored the new state gets ID 3; IDs follow
            // GetComponentsInChildren order.
            state.SetID(m_States.Count);
        }
        // Dictionary.Add throws if another state already has this ID.
        m_States.Add(state.ID, state);
    }


    public void RemoveState(State state)
    {
        m_States.Remove(state.ID);
    }

    public State CurrentState()
    {
        if (m_CurrentStateID >= 0)
        {
            return m_States[m_CurrentStateID];
        }
        else
        {
            return null;
        }
    }

	public State GetState(int stateID)
	{
		// Throws KeyNotFoundException for an unknown ID, whereas CurrentState returns null when
		// nothing is current.
		return m_States[stateID];
	}
	
    protected virtual void SetStateEnabled(State state, bool enable)
    {
        // The state machine needs to not be disabled
        if (state.gameObject != this.gameObject)
        {
            state.gameObject.SetActive(enable);
        }
        else
        {
            state.enabled = enable;
        }      
    }
}
