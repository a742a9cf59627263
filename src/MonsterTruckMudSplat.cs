/*
 * Pops a splat up to its configured x scale, waits two seconds, then fades its UITexture by 0.1
 * every 0.05 seconds before destroying it, counting live splats in g_NumInstances.
 */
using UnityEngine;
using System.Collections;

public class MonsterTruckMudSplat : MonoBehaviour {
	
	public static int g_NumInstances = 0;
	
	IEnumerator Start()
	{
		g_NumInstances++;
		float scale = transform.localScale.x;
		transform.localScale = Vector3.one;
		
		TweenScale.Begin(gameObject, 0.05f, new Vector3(scale, scale, 1));
		
		yield return new WaitForSeconds(2);
		
		UITexture texture = GetComponent<UITexture>();
		
		while( texture.alpha > 0 )
		{
			texture.alpha -= 0.1f;
			yield return new WaitForSeconds(0.05f);
		}
		
		g_NumInstances--;
		Destroy(gameObject);	
	}
}
