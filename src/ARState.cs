/*
 * Base for states run by an ARStateMachine: Begin plays the optional clip on the machine's shared
 * AudioSource, and End stops it when m_StopAudioOnExit is set.
 */
using UnityEngine;

public class ARState : State {
	public State m_NextState = null;
	
	public AudioClip m_Audio = null;
	public bool m_LoopAudio = false;
	public bool m_StopAudioOnExit = true;
	public string m_CustomText;

	protected AudioSource audioSource {
		get { return (stateMachine as ARStateMachine).m_AudioSource; }
	}

	protected Animation anim {
		get { return (stateMachine as ARStateMachine).m_Animation; }
	}

	public override void Begin(int prevState) {
		if(m_Audio != null) {
			AudioSource source = audioSource;
			source.loop = m_LoopAudio;
			source.clip = m_Audio;
			source.Play();
			
		}
	}

	public override void End (int nextState) {
		if(m_Audio != null && m_StopAudioOnExit) {
			audioSource.Stop();
		}
	}

	public virtual void OnARPaused(bool paused) {
	}

	void GoToNextState() {
		// Only the current state may advance, so a late call after this state has been left does
		// nothing.
		if(stateMachine.CurrentState () == this) {
			stateMachine.SetState (m_NextState.ID);
		}
	}
}
