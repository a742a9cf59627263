/*
 * Drag and drop for puzzle pieces: a press raycasts from the main camera and grabs a PuzzlePiece
 * whose rigidbody is hit, dragging moves it to where the pointer ray meets the working surface
 * while easing its rotation back toward the saved one, and release snaps it home when it is close
 * enough. Snapping removes its rigidbody and collider, starts the piece's own glide to its origin
 * and plays a random snap clip. Touches drive this through simulated mouse input.
 */
using UnityEngine;

public class BlueTruckCameraLogic : MonoBehaviour
{
	private PuzzlePiece held;

	public Collider m_WorkingSurface;

	void Start()
	{
		Input.simulateMouseWithTouches = true;
	}

	enum MouseType { NONE, DOWN, DRAG, UP }
	void Update()
	{

		MouseType mouse_type = MouseType.NONE;
		// Only one event is chosen per frame, in the order press, release, hold.
		if (Input.mousePresent && Input.GetMouseButtonDown(0))
		{
			mouse_type = MouseType.DOWN;
		}
		else if (Input.mousePresent && Input.GetMouseButtonUp(0))
		{
			mouse_type = MouseType.UP;
		} 
		else if (Input.mousePresent && Input.GetMouseButton(0)) {
			mouse_type = MouseType.DRAG;
		}
		
		if (mouse_type == MouseType.DOWN)
		{
			RaycastHit hit = new RaycastHit();
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Debug.DrawRay(ray.origin, ray.direction);
			if (Physics.Raycast(ray, out hit, 1000f))
			{
				Debug.Log(hit.collider.gameObject.name);
				PuzzlePiece piece = hit.rigidbody != null ? hit.rigidbody.gameObject.GetComponent<PuzzlePiece>() : null;
				if(piece != null)
				{
					held = piece;
				}
			}
		}
		
		if (held == null)
			return;

			if (mouse_type == MouseType.DRAG && !held.isDone)
			{
			
				RaycastHit hit = new RaycastHit();
				
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (m_WorkingSurface.Raycast(ray, out hit, 1000f))
				{
					held.transform.position = hit.point;
					//Follow rot
					held.transform.rotation = Quaternion.Lerp( held.transform.rotation, held.originalRotation, 0.5f);
					held.rigidbody.angularVelocity = Vector3.zero;
				}
			}
		
			if (mouse_type == MouseType.UP)
			{
				// Converting to Vector2 drops z, so only the XY gap is compared; for example a
				// snap of 0.5 accepts a piece 0.3 units from home.
				if (Vector2.Distance(held.origin, held.transform.position) < held.snap)
				{	
					Destroy(held.rigidbody);
					Destroy(held.collider);
					held.moveToTarget = held.origin;
					held.moveTo = true;
					
					AudioSource a = held.audio;
					a.loop = false;
					int n = Random.Range(0, held.snapClips.Length);
					Debug.Log(n);
					a.clip = held.snapClips[n];
					a.Play();

				}
				
				
				// The piece is let go on every release, whether or not it snapped.
				held = null;
			}
	}
}
