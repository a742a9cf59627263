/*
 * On state begin, sets the emitter's emit flag to m_ActiveState.
 */
using UnityEngine;

public class OnStateParticleEmit : MonoBehaviour 
{
	public ParticleEmitter m_ParticleEmitter;
	public bool m_ActiveState;
	
	private void OnStateBegin()
	{
		m_ParticleEmitter.emit = m_ActiveState;
	}
}
