/*
 * Switches m_Opposite off when this object is enabled and back on when it is disabled, each
 * direction gated by its own flag.
 */
using UnityEngine;

public class InverseActivator : MonoBehaviour {
	public GameObject m_Opposite = null;

	public bool m_OnDisable = false;
	public bool m_OnEnable = true;

	// Use this for initialization
	void OnEnable () {
	    if(m_OnEnable) {
			m_Opposite.SetActiveRecursively(false);
		}
	}

	void OnDisable () {
	    if(m_OnDisable) {
			m_Opposite.SetActiveRecursively(true);
		}
	}
}
