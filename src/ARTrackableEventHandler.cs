using UnityEngine;
using System;
using Vuforia;

/// <summary>
/// Sits on an image target and tells every listener when the target is found or lost.
/// </summary>
public class ARTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
	public static event Action<ARTrackableEventHandler> g_OnFound;
	public static event Action<ARTrackableEventHandler> g_OnLost;

	void Start()
	{
		TrackableBehaviour trackable = GetComponent<TrackableBehaviour>();
		if (trackable)
		{
			trackable.RegisterTrackableEventHandler(this);
		}
	}

	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		// Only DETECTED and TRACKED count as found; every other status is lost.
		Action<ARTrackableEventHandler> handler = (newStatus == TrackableBehaviour.Status.DETECTED ||
			newStatus == TrackableBehaviour.Status.TRACKED) ? g_OnFound : g_OnLost;
		if (handler != null)
		{
			handler(this);
		}
	}
}
