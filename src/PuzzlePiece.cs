/*
 * Holds a puzzle piece's saved home position and rotation, snap distance and snap clips; once
 * moveTo is set, each frame it moves a fifth of the remaining way to moveToTarget and, within 0.01
 * units, lands exactly on it and marks itself done, which hasBeenPlaced then reports.
 */
using UnityEngine;

public class PuzzlePiece : MonoBehaviour
{
	public float snap = 0.5f;
	public Camera camera;
	
	internal Vector3 origin;
	internal Quaternion originalRotation;
	
	internal Vector3 moveToTarget;
	internal bool moveTo = false;
	internal bool isDone = false;
	public AudioClip[] snapClips;

	internal Vector3 lastWorldPoint;
	internal Vector3 lastVelocity;

	private void Update()
	{
		if (moveTo)
		{
			// For example, one unit away, the gap shrinks to 0.8, then 0.64, and so on, until it
			// falls under 0.01.
			transform.position = Vector3.Lerp(transform.position, moveToTarget, 0.2f);

			if (Vector3.Distance(moveToTarget, transform.position) < 0.01f)
			{
				transform.position = moveToTarget;

				moveTo = false;
				isDone = true;
			}
		}
	}

	public void SaveCurrentPosition()
	{
		origin = transform.position;
		originalRotation = transform.rotation;
	}

	public bool hasBeenPlaced()
	{
		return isDone;
	}
}
