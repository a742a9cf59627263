using UnityEngine;
using System.Collections;

public class Spawner : MonoBehaviour {
	public GameObject m_SpawnTemplate = null;

	public float m_MinDelay;
	public float m_MaxDelay;
	
	public int m_MaxAlive;

	private int numAlive {
		// Spawned items count as alive only while they remain children of this transform.
		get { return transform.childCount; }
	}

	// Use this for initialization
	IEnumerator Start () {
		while(true) {
			// Random.Range with floats includes both ends; the first spawn also waits.
			float delay = Random.Range(m_MinDelay, m_MaxDelay);
			yield return new WaitForSeconds(delay);
		
			if(CanSpawn()) {
				Spawn ();
			}
		}
	}
	
	private void Spawn() {
		GameObject newItem = Instantiate(ItemToSpawn()) as GameObject;
		
		if(newItem) {
			// we don't know when it'll be destroyed automatically can't use a solitary statement
			newItem.transform.parent = transform;
			
			OnItemSpawn(newItem);
		}
	}

	private bool CanSpawn() {
		return numAlive < m_MaxAlive;
	}

	// Written with the idea of inheriting the class for a specialized object spawer
	// we can tell the parent to instantiate a different object based on circumstances 
	// in the child
	protected virtual void OnItemSpawn(GameObject newItem) {
	}

	/// <summary>
	/// Override to choose a different template; null makes Instantiate fail.
	/// </summary>
	protected virtual GameObject ItemToSpawn() {
		return m_SpawnTemplate;
	}
}
