/*
 * Rotates the object by dragging with the Fire1 button, clamped to yaw and pitch limits around the
 * orientation captured when the drag began; when not dragging it eases back toward that
 * orientation at 45 degrees per second.
 */
using UnityEngine;

public class DragRotate : MonoBehaviour 
{
	
	public float m_SpeedX = 1;
	public float m_SpeedY = 1;
	public float m_MaxYaw = 60;
	public float m_MaxPitch = 40;
	
	bool m_Dragging = false;
	Quaternion m_StartOrientation;
	Vector3 m_StartDragPosition;
	
	
	void Start() 
	{
		m_StartOrientation = transform.localRotation;
	}
	
	void Update()
	{
		if( m_Dragging == false)
		{
			if(Input.GetButtonDown("Fire1") )
			{
				StartDrag();			
			}
			else
			{
				transform.localRotation = Quaternion.RotateTowards(transform.localRotation, m_StartOrientation, Time.deltaTime*45);
			}
		}
		else
		{
			if( Input.GetButtonUp("Fire1") )
			{
				m_Dragging = false;					
			}
			else
			{
				// Offsets are measured from the press point, not the previous frame, and negated;
				// e.g. moving 100 pixels right at speed 1 gives -100, clamped to -60.
				float deltaX = (Input.mousePosition.x - m_StartDragPosition.x) * -m_SpeedX;
				float deltaY = (Input.mousePosition.y - m_StartDragPosition.y) * -m_SpeedY;
				
				deltaX = Mathf.Clamp(deltaX, -m_MaxYaw, m_MaxYaw);
				deltaY = Mathf.Clamp(deltaY, -m_MaxPitch, m_MaxPitch);
				
				Quaternion newOrientation = m_StartOrientation * Quaternion.Euler(new Vector3(0,deltaX,deltaY));
				transform.localRotation = Quaternion.Slerp(transform.localRotation, newOrientation, Time.time*0.5f);		
			}
		}
		
	}
	
	void StartDrag()
	{
		m_Dragging = true;
		m_StartOrientation = transform.localRotation;
		m_StartDragPosition = Input.mousePosition;
	}
	


}
