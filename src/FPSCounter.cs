using UnityEngine;

// this performs reasonably bad on gameplay platforms
// as it measures the frame cadence at a level of DONE frames
// but these frames may be queued and so we get skips and jitter
// like twitches on a really terrible console
public class FPSCounter : MonoBehaviour {
	/// <summary>
	/// Seconds between FPS samples; smaller values update faster but jitter more.
	/// </summary>
	public float updateInterval = 0.1f;

	public bool hideDisplay = false;

	private float lastInterval;
	private int frames;

	private float fps;
	private float frameTime;

	// Use this for initialization
	void Start () {
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

	void OnGUI() {
		if(!hideDisplay) {
			GUILayout.Label(string.Empty+fps.ToString("f2")+" ("+frameTime.ToString("f2")+"ms)");		
		}

	}

	// Update is called once per frame
	void Update () {
		frames++;
		float timeNow = Time.realtimeSinceStartup;
		float delta = timeNow - lastInterval;
		if(delta >= updateInterval){
			// Average over the interval, for example 6 frames in 0.1 s gives 60 fps and 16.67 ms.
			fps = frames / delta;
			frameTime = (1000/fps);
			frames = 0;
			lastInterval = timeNow;

			// Requires an App instance to exist whenever a sample is taken.
			App.instance.fps = fps;
		}
	}
}
