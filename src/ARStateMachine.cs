using UnityEngine;

public class ARStateMachine : StateMachine {
	public AudioSource m_AudioSource = null;
    public Animation m_Animation = null;

	private bool m_ResumeAudio = false;

	private ARTrackableEventHandler arEventHandler {
		get { return transform.parent.GetComponent<ARTrackableEventHandler>(); }
	}
	
	protected override void Awake () {
		// The first state waits for target recognition instead of starting on load.
		m_StartInitialState = false;
		base.Awake ();

		// Hook this up to vuforia controlled states
		ARTrackableEventHandler.g_OnFound += OnARTrackableFound;
		ARTrackableEventHandler.g_OnLost += OnARTrackableLost;
	}
	
    void OnDestroy() {
		ARTrackableEventHandler.g_OnFound -= OnARTrackableFound;
		ARTrackableEventHandler.g_OnLost -= OnARTrackableLost;

		// Restores the global time scale, which pausing may have left at 0.
		Time.timeScale = 1f;
	}
	
	void OnARTrackableFound(ARTrackableEventHandler trackable) 	{
		// Until we get a weird state like PUNCHED (after total loss of track), 
		// we're just gonna use a just in case boolean with a check
		if(CurrentState() == null && m_InitialState != null) {
		    SetState(m_InitialState.ID);
		}

		SetPaused(false);
	}

	void OnARTrackableLost(ARTrackableEventHandler trackable) {
		SetPaused (true);
	}

	void SetPaused(bool paused) {
		ARState state = CurrentState() as ARState;
		if(state != null) {
			state.OnARPaused(paused);
		}

		// This is global and freezes every scaled timer and animation in the app, not just this
		// machine.
		Time.timeScale = paused ? 0 : 1;

		if (m_Animation != null) {
            // Includes inactive children so hidden parts are also switched.
            var renders = m_Animation.GetComponentsInChildren<Renderer>(true);
            foreach (var render in renders) {
                render.enabled = !paused;
            }
            var colliders = m_Animation.GetComponentsInChildren<Collider>(true);
            foreach (var collider in colliders) {
                collider.enabled = !paused;
            }
		}

		if (m_AudioSource != null) {
            if (paused) {
                // Only a clip that plays when the target is lost resumes; a repeated loss keeps
                // what the first one saw.
                if (enabled) {
                    m_ResumeAudio = m_AudioSource.isPlaying;
                }
                m_AudioSource.Pause();
            } else if (m_ResumeAudio && !enabled) {
                // Play resumes from the pause point.
                m_AudioSource.Play();
            }
		}


		// A disabled machine stops its Update, so states do not advance while the target is lost.
		enabled = !paused;

		if (paused) { 
			Debug.Log("Pausing state machine");
		} else {
			Debug.Log ("UnPausing state machine");
		}
	}
}
