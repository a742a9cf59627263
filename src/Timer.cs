using UnityEngine;

/// <summary>
/// Adds the time passed to Update to a count and compares it with a duration set by Start; once the
/// count passes the duration, it stops growing.
/// </summary>
public class Timer {
	private float m_Time;
	private float m_Counter;
	private bool m_Started;
	
	public Timer() {
		m_Time = 0;
		m_Counter = 1;
		m_Started = false;
	}
	
	public float duration {
		get { return m_Time; }
	}
	
	public float timeSinceStart {
		get { return m_Counter; }
	}
	
	public bool hasElapsed { get {
			// The comparison is strict, so a count equal to the duration is not yet elapsed.
			return (m_Counter > m_Time && m_Started);
		}
	}

	public void Start(float duration) {
		m_Counter = 0;
		m_Time = duration;
		m_Started = true;
	}
	
	public void Stop() {
		m_Started = false;
	}
	
	public void Update(float timeElapsed) {
		// Must not exceed out of the bounds of estimate
		if(!hasElapsed) {
			m_Counter += timeElapsed;
		}
	}
}
