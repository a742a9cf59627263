using UnityEngine;

public class DontDimScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Keeps the device screen awake for the whole session.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
}
