/*
 * Each frame, copies the attitude from the FineOrientation on the object tagged "Orientation" onto
 * this transform.
 */
using UnityEngine;

public class MouseLookOrientation : MonoBehaviour
{
	FineOrientation m_Orientation;
	
	void Start()
	{
		m_Orientation = GameObject.FindWithTag ("Orientation").GetSafeComponent<FineOrientation> ();
	}

	void Update ()
	{		
		transform.rotation = m_Orientation.Get ();
	}
}
