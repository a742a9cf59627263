/*
 * Trigger zones that record, in a three-slot array shared by all zones, which plane currently sits
 * inside its matching zone; activeHitZone returns the lowest occupied slot or -1 when none is.
 * Entry only counts the zone's matching plane, exit and OnPlaneDestroyed clear a slot only while
 * it still holds that object, and destroying any zone clears all slots.
 */
using UnityEngine;

public class GorillaHitZone : MonoBehaviour
{
	private static GameObject[] m_HitObjects = new GameObject[3];
	private static UILabel m_ActiveLabel = null;

	public static GameObject[] hitObjects
	{
		get { return m_HitObjects; }
	}

	public static int activeHitZone
	{
		get
		{
			// Prioritize first hit zone, then second and sequentially from left to right
			for(int i=0; i < m_HitObjects.Length; ++i)
			{
				if(m_HitObjects[i] != null)
				{
					return i;
				}
			}
			return -1;
		}
	}

	/// <summary>
	/// Must be 0, 1 or 2, since it indexes the shared array.
	/// </summary>
	public int m_ZoneId;
	public GameObject m_MatchingPlane;

	private void OnDestroy()
	{
		for(int i=0; i < m_HitObjects.Length; ++i)
		{
			m_HitObjects[i] = null;
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
		if(m_MatchingPlane == collider.gameObject)
		{
			Debug.Log(collider.gameObject.name + " entered zone " + m_ZoneId);
			m_HitObjects[m_ZoneId] = collider.gameObject;
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if(m_HitObjects[m_ZoneId] == collider.gameObject)
		{
			Debug.Log(collider.gameObject.name + " exited zone " + m_ZoneId);
			m_HitObjects[m_ZoneId] = null;
		}
	}

	public static void OnPlaneDestroyed(GameObject plane, int planeID)
	{
		if(m_HitObjects[planeID] == plane)
		{
			m_HitObjects[planeID] = null;
		}
	}
}
