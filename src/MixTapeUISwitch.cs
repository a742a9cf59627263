/*
 * Click handler that flips between two tracks, swapping the audio clip and the playing animation
 * while carrying over each one's playback time, and renaming the sprite to match.
 */
using UnityEngine;

public class MixTapeUISwitch : MonoBehaviour {

	public AudioSource m_Audio;
	public AudioClip[] m_Tracks;
	public Animation m_Animation;
	public string m_SpriteName;

	private int m_Track;

	private void OnClick()
	{
		m_Track = m_Track > 0 ? 0 : 1;
		float time = m_Audio.time;
		m_Audio.clip = m_Tracks[m_Track];
		m_Audio.loop = false;
		m_Audio.time = time;
		m_Audio.Play();

		// When m_Track becomes 1, curTrack is track1 and nextTrack track2 with sprite suffix 2;
		// when it becomes 0, curTrack is track2, nextTrack track1 and suffix 1.
		string curTrack = "track" + (m_Track > 0 ? 1 : 2);
		string nextTrack = "track" + (m_Track+1);

		// copy time
		time = m_Animation[curTrack].time;
		m_Animation[curTrack].enabled = false;
		m_Animation.Play(nextTrack);
		m_Animation[nextTrack].enabled = true;
		m_Animation[nextTrack].time = time;
		m_Animation[nextTrack].speed = 1f;

		GetComponentInChildren<UISprite>().spriteName = m_SpriteName + (m_Track+1);
	}
}
