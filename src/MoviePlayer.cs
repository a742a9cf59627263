/*
 * Plays the movie at m_MoviePath full screen, either at Start when m_PlayAutomatically is set or
 * whenever Play is called, and then raises onMovieEnded.
 */
using UnityEngine;
using System.Collections;

public class MoviePlayer : MonoBehaviour
{
	public string m_MoviePath;

	public bool m_PlayAutomatically = false;

	void Start()
	{
		if(m_PlayAutomatically)
		{
			Play();
		}
	}

	IEnumerator Play(string moviePath)
	{
		Debug.Log ("Playing movie: " + moviePath);

		Handheld.PlayFullScreenMovie(moviePath, Color.black, FullScreenMovieControlMode.CancelOnInput);

		yield return null;

		Debug.Log ("Movie done playing");
		// This is raised one frame after the playback call returns, and only when a handler is
		// attached.
		if(onMovieEnded != null)
		{
			onMovieEnded();
		}
	}

	public void Play()
	{
		StartCoroutine(Play (m_MoviePath));
	}

	public delegate void MovieEndedHandler();
	
	public event MovieEndedHandler onMovieEnded;
}
