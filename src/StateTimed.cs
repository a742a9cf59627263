using UnityEngine;

public class StateTimed : State {
    
    // How long to wait until the transition
    public float m_TransitionAfter = 3.0f;

    public State m_TransitionTo;
    private float m_Timer;

    public override void Begin(int prevState)
    {
        // Init the timer
        m_Timer = m_TransitionAfter;
    }

    public override int UpdateState()
    {
        // Counts down from m_TransitionAfter; with 3.0 and 60 frames per second it returns after
        // about 180 frames.
        m_Timer -= Time.deltaTime;

        // Check for transition
        if (m_Timer <= 0)
        {
            // m_TransitionTo must be assigned; it is dereferenced once the timer runs out.
            return m_TransitionTo.ID;
        }
        else
        {
            return -1;
        }
    }
}
