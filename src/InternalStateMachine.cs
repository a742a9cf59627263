using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A for loop based state machine. Specify States as enum. Enum should be sequentially incremented starting from 0 (or 1 if you set none to 0). That way the SingleStates can be checked quickly in Update().
/// </summary>
public class InternalStateMachine<T> : MonoBehaviour where T : IComparable
{
    #region INNER_CLASSES
    /// <summary>
    /// Class to store data pertaining to a single state for the state machine.
    /// </summary>
    public class SingleState
    {
        #region PRIVATE_MEMBERS

        /// <summary>
        /// Each delegate starts as a no-op lambda so that invoking it never hits null, even when no
        /// callback was ever added.
        /// </summary>
        Action<T> m_BeginFunc = (T a) => { return; };
        /// <summary>
        /// The default update returns default(T), which Update treats as "no transition".
        /// </summary>
        Func<T> m_UpdateFunc = () => { return default(T); };
        Action<T> m_EndFunc = (T a) => { return; };
        T m_Id;

        #endregion // PRIVATE_MEMBERS

        #region CONSTRUCTOR

        public SingleState(T id, Action<T> beginFunc, Func<T> updateFunc, Action<T> endFunc) 
        {
            m_Id = id;
            // Combining onto the no-op keeps the delegate non-null even when the argument is null.
            m_BeginFunc += beginFunc;
            // With several update callbacks combined, only the last one's return value is seen by
            // the caller.
            m_UpdateFunc += updateFunc;
            m_EndFunc += endFunc;
        }

        #endregion // CONSTRUCTOR

        #region PROPERTIES

        public T id
        {
            get { return m_Id; }
        }

        public Action<T> begin 
        { 
            get { return m_BeginFunc; } 
        }

        public Func<T> update
        {
            get { return m_UpdateFunc; }
        }

        public Action<T> end
        { 
            get { return m_EndFunc; } 
        }

        #endregion // PROPERTIES

        #region PUBLIC_METHODS

        /// <summary>
        /// Add one or more functions to be called when state is entered, updated, and exited.
        /// </summary>
        public void AddFunctions(Action<T> beginFunc = null, Func<T> updateFunc = null, Action<T> endFunc = null)
        {
            m_BeginFunc += beginFunc;
            // A null argument leaves the existing delegate unchanged, so callers can add just one
            // of the three.
            m_UpdateFunc += updateFunc;
            m_EndFunc += endFunc;
        }

        #endregion //PUBLIC_METHODS
        
    }

    #endregion //INNER_CLASSES

    #region PRIVATE_MEMBERS

    Dictionary<T, SingleState> m_States;
    protected T m_CurrentStateID;

    #endregion //PRIVATE_MEMBERS


    #region UNITY_MONOBEHAVIOUR_METHODS

    protected virtual void Awake()
    {
        // Create state storage
        m_States = new Dictionary<T, SingleState>();
        // default(T) is the "no state" value, so the enum member whose value is 0 is never
        // registered or entered.
        m_CurrentStateID = default(T);
        // Check that type T is an enum
        if (typeof(T).IsEnum)
        {
            // Every non-zero enum value gets a state with only no-op callbacks; callers attach
            // behaviour later through AddStateFunctions.
            T[] values = (T[])Enum.GetValues(typeof(T));
            foreach (T value in values)
            {
                // Make sure last state loaded isn't state none, which is our default
                if (!value.Equals(default(T)))
                {
                    AddState(value);
                }
            }
        }
        else
        {
            Debug.LogError("Generic parameter to InternalStatemachine is not an Enum!");
        }
    }

	// Update is called once per frame
	protected virtual void Update () 
    {
        // Nothing runs until SetState has been called with a non-default id.
        if (!m_CurrentStateID.Equals(default(T)))
        {
            // Update may return a new state
            T newState = currentState.update();
            // Returning the current id, or default(T), keeps the current state without ending and
            // beginning it again.
            if (!newState.Equals(m_CurrentStateID))
            {
                // Only true if a state exists
                if (!newState.Equals(default(T)))
                {
                    SetState(newState);
                }
            }
        }
	}

    #endregion //UNITY_MONOBEHVAIOUR_METHODS

    #region PUBLIC_MEMBERS

    public bool hasValidState
    {
        get { return !m_CurrentStateID.Equals(default(T)); }
    }

    public SingleState currentState
    {
        // Returns null rather than throwing while no state is active.
        get { return hasValidState ? m_States[m_CurrentStateID] : null; }
    }

    #endregion //PUBLIC_MEMBERS

    #region PRIVATE_METHODS

    void AddState(T id, Action<T> beginFunc = null, Func<T> updateFunc = null, Action<T> endFunc = null)
    {
        SingleState state = new SingleState(id, beginFunc, updateFunc, endFunc);
        AddState(state);
    }
    
    void AddState(SingleState state)
    {
        // Dictionary.Add throws on a duplicate id.
        m_States.Add(state.id, state);
    }

    void RemoveState(SingleState state)
    {
        m_States.Remove(state.id);
    }

    #endregion //PRIVATE_METHODS

    #region PUBLIC_METHODS

    public virtual void SetState(T newStateID)
    {
        if (m_States.ContainsKey(newStateID))
        {
            // State exists, end the last one IF its not the default one
            if (!m_CurrentStateID.Equals(default(T)))
            {
                // end receives the id of the state being entered.
                m_States[m_CurrentStateID].end.Invoke(newStateID);
            }

            // Begin the new one
            T lastStateID = m_CurrentStateID;
            // The current id is switched before begin runs, so code inside begin already sees the
            // new state.
            m_CurrentStateID = newStateID;
            // begin receives the previous id, which is default(T) on the first transition.
            m_States[newStateID].begin.Invoke(lastStateID);
        }
        else
        {
            // default(T) is never registered, so asking for it also throws here.
            throw new KeyNotFoundException("State with id " + newStateID + " does not exist!");
        }
    }

    /// <summary>
    /// Add callbacks for begin, update, and end for different states.
    /// </summary>
    public void AddStateFunctions(T stateId, Action<T> beginFunc = null, Func<T> updateFunc = null, Action<T> endFunc = null)
    {
        // Unknown ids, including default(T), are silently ignored.
        if (m_States.ContainsKey(stateId))
        {
            m_States[stateId].AddFunctions(beginFunc, updateFunc, endFunc);
        }
    }

    #endregion //PUBLIC_METHODS
}
