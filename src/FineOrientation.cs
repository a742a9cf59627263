using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class FineOrientation : MonoBehaviour
{
	private Quaternion m_RotFix;
	private Vector3 m_Centre;
	private bool m_AccelAvailable;
	
	private Vector3 m_CompassReading;
	private Vector3 m_GravReading;
	
	private Quaternion m_Attitude;
	private Quaternion m_BaseRotation;

	private float m_YDiff = 0;
	
	private float m_Sensitivity = 0.2f;
	private float m_ALPHA_COMP = 0.5f;
	private float m_ALPHA_GRAV = 0.15f;
	/// <summary>
	/// Chord length between unit vectors 1 degree apart: sqrt(2 - 2cos(1°)) is about 0.0175.
	/// </summary>
	private float m_AMPLITUDE_COMP = Mathf.Sqrt(2f - 2f * Mathf.Cos (1f * Mathf.Deg2Rad)); // 1 degree amplitude
	
	private static Gyroscope m_Gyro;

	private static bool m_GyroAvailable = false;
	
	void Update()
	{
		Quaternion att = Get ();

		// The heading offset is smoothed with 10% per frame and wraps at 360 degrees, limiting
		// compass jitter.
		m_YDiff = Mathf.LerpAngle (m_YDiff, Input.compass.trueHeading - att.eulerAngles.y, 0.1f);

		float y = att.eulerAngles.y + m_YDiff;

		transform.rotation = Quaternion.Euler (att.eulerAngles.x, y, att.eulerAngles.z);
	}

	public Quaternion Get()
	{
		return m_Attitude;
	}
	
	public void Start ()
	{
		// Hack because we are having the same problem with the gyro that appears to freeze when disabled and enabled again, and
		// the app crashes with we delete it and re-create it with a new component.
		Input.compass.enabled = true;

		// m_Gyro is static and kept across instances, so the gyro is looked up only once per run.
		if(m_Gyro == null)
		{
			m_GyroAvailable = SystemInfo.supportsGyroscope;
		}

		if(m_GyroAvailable)
		{
			Debug.Log ("Turning on gyro");

			if(m_Gyro == null)
			{
				m_Gyro = Input.gyro;
			}

			m_Gyro.enabled = true;
		}

		// Do we have the Accelerometer sensor?
		m_AccelAvailable = SystemInfo.supportsAccelerometer;
		
		// We only use the Accelerometer/Compass sensor combo if the gyro is NOT available:
		m_AccelAvailable &= !m_GyroAvailable;
		
		
		// Setup the Accelerometer/Compass combo if that is the chosen method:
		if (m_AccelAvailable)
			Input.compass.enabled = true;
		
		
		// We need to store the centre of the screen to calculate screen-touch position:
		m_Centre = new Vector3(Screen.width/2f , Screen.height/2f, 0);
		
		// Initialize attitude to a sane value:
		m_Attitude = Quaternion.identity;

		// Attitude is sampled 30 times per second, not every frame.
		StartCoroutine(UpdateAttitude(1f / 30f));
	}

	public void OnDestroy()
	{
		StopAllCoroutines();

		if(m_GyroAvailable)
		{
			m_Gyro.enabled = false;
		}

		if(m_AccelAvailable)
		{
			Input.compass.enabled = false;
		}


	}

	Vector3 LowPassFilter(Vector3 input, Vector3 feedback, float alpha)
	{
		return alpha * input + (1.0f - alpha) * feedback;
	}

	Vector3 AmplitudeLowPassFilter(Vector3 input, Vector3 feedback, float alpha, float amplitude)
	{
		float distance = Vector3.Distance(input, feedback);

		if(distance <= amplitude)
		{
			return LowPassFilter(input, feedback, alpha);
		}
		
		// Larger jumps blend in faster: for alpha 0.5, the blend factor grows by 0.5 per unit past
		// the amplitude, clamped to 1.
		float filterAmount = alpha * (1 + distance - amplitude);
		filterAmount = Mathf.Clamp (filterAmount, 0, 1);
		
		return LowPassFilter (input, feedback, filterAmount);
	}
	
	Quaternion Correct(Quaternion q)
	{
		return m_BaseRotation * q * m_RotFix;
	}
	
	// Continuously update the Gyro's attitude:
	IEnumerator UpdateAttitude(float interval)
	{


		while(true)
		{			
			yield return new WaitForSeconds(interval);

			// We need to fix the Gyro's dodgy X&Y axis, and then correct for it's orientation differences with Unity3D:
			m_RotFix = new Quaternion(0.0f, 0.0f , 1.0f, 0.0f);
			m_BaseRotation = Quaternion.Euler(90, 0, 0);
			
			if (m_GyroAvailable)
				// Update the Attitude using the device's inbuilt gyroscope:
				m_Attitude = Correct(m_Gyro.attitude);
			
			else if ( m_AccelAvailable )
			{
				m_CompassReading = AmplitudeLowPassFilter(Input.compass.rawVector.normalized, m_CompassReading, m_ALPHA_COMP, m_AMPLITUDE_COMP).normalized;
				m_GravReading = LowPassFilter(Input.acceleration.normalized,  m_GravReading, m_ALPHA_GRAV).normalized;
				
				// East and north come from cross products of magnetic field and gravity, giving an
				// orthonormal basis for the rotation matrix.
				Vector3 east = Vector3.Cross(m_CompassReading, m_GravReading).normalized;
				Vector3 north = Vector3.Cross(m_GravReading, east).normalized;
				
				m_Attitude = Quaternion.Euler(180, 0, 0) * RotationMatToQuaternion(east, -m_GravReading, north) * m_RotFix;
			}
			else{
				// A simple Touch->3D-Space function:
				Vector3 offset = Input.mousePosition - m_Centre;
				
				float h = m_Sensitivity * offset.x;
				float v = m_Sensitivity * offset.y;
				
				m_Attitude = Quaternion.Euler( -v, 180 + h, 0 );
			}
			
		}
	}
	
	// Easy way to convert a 3x3 euler rotation matrix into a Quaternion.
	// Using the Unity3d column-vector standard.
	// Takes the branch of the largest of the trace and the three diagonal terms, so the square root
	// is always of a positive value.
	Quaternion RotationMatToQuaternion(Vector3 row1, Vector3 row2, Vector3 row3)
	{
		Quaternion quat = Quaternion.identity;
		float trace = row1.x + row2.y + row3.z;
		
		if(trace > 0)
		{
			float sqrtVal = Mathf.Sqrt(1 + trace);
			float div = 0.5f / sqrtVal;
			
			quat.w = 0.5f * sqrtVal;
			quat.x = (row3.y - row2.z) * div;
			quat.y = (row1.z - row3.x) * div;
			quat.z = (row2.x - row1.y) * div;
		}
		else if(row1.x > row2.y && row1.x > row3.z)
		{
			float sqrtVal = Mathf.Sqrt(1 + row1.x - row2.y - row3.z);
			float div = 0.5f / sqrtVal;
			
			quat.w = (row3.y - row2.z) * div;
			quat.x = 0.5f * sqrtVal;
			quat.y = (row1.y + row2.x) * div;
			quat.z = (row3.x + row1.z) * div;
		}
		else if(row2.y > row3.z)
		{
			float sqrtVal = Mathf.Sqrt(1 + row2.y - row1.x - row3.z);
			float div = 0.5f / sqrtVal;
			
			quat.w = (row1.z - row3.x) * div;
			quat.x = (row1.y + row2.x) * div;
			quat.y = 0.5f * sqrtVal;
			quat.z = (row2.z + row3.y) * div;
		}
		else
		{
			float sqrtVal = Mathf.Sqrt(1 + row3.z - row1.x - row2.y);
			float div = 0.5f / sqrtVal;
			
			quat.w = (row2.x - row1.y) * div;
			quat.x = (row3.x + row1.z) * div;
			quat.y = (row2.z + row3.y) * div;
			quat.z = 0.5f * sqrtVal;
		}
		
		return quat;
	}
}
