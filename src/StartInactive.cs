using UnityEngine;

public class StartInactive : MonoBehaviour {
	// Use this for initialization
	void Awake () {
	    // Runs in Awake, so the whole subtree is off before any Start.
	    gameObject.SetActiveRecursively(false);
	}
}
