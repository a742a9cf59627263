/*
 * While in the drive state, spawns mud splats under m_MudSplatParent on a countdown; Begin zeroes
 * the timer so the first UpdateState spawns at once, and each spawn sets the next delay.
 */
using UnityEngine;

public class MonsterTruckStateDrive : ARStateAnim 
{
	public MonsterTruckMudSplat m_MudSplatTemplate;
	public Transform m_MudSplatParent;
	
	public State m_StateEnd;
	
	float m_Timer;
	
	public override void Begin (int prevState)
	{
		base.Begin (prevState);
		m_Timer = 0;
	}
	
	public override int UpdateState()
	{
		m_Timer -= Time.deltaTime;
		if( m_Timer <= 0 )
		{
			SpawnMudSplat();
		}
		return base.UpdateState ();
	}
	
	void SpawnMudSplat()
	{		
		float distance = (anim.transform.position - Camera.main.transform.position).magnitude;
		float distanceScale = ZenbeRen.MapToRange(distance, 2, 4.5f, 2, 1);
		
		MonsterTruckMudSplat newObj = (MonsterTruckMudSplat)Instantiate( m_MudSplatTemplate );
		if( newObj != null )
		{
			newObj.transform.parent = m_MudSplatParent;
			newObj.transform.localPosition = new Vector3( Random.Range(-300,300), Random.Range(-400,400), 1 );
			newObj.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(0, Mathf.PI) * Mathf.Rad2Deg);
			newObj.transform.localScale = Random.Range(200f, 300f) * new Vector3(distanceScale, distanceScale, distanceScale);
		}
		
		// The delay is divided by distanceScale, so larger splats also come faster; e.g. with
		// distanceScale 2 the delay is 0.4 to 0.6 seconds.
		m_Timer = (Random.Range(0.8f,1.2f) / distanceScale);
	}
}
