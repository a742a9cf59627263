/*
 * On click, plays the select animation, polls every 0.1 seconds until it stops, then, if a scene
 * name is set, starts loading it asynchronously and sends OnLoadScene to this object and its
 * parents.
 */
using UnityEngine;
using System.Collections;

public class MenuListEntry : MonoBehaviour {

	public string m_Experience;

	private void OnClick()
	{
		Debug.Log(Time.timeScale);
		StartCoroutine(OnSelectSequence());
	}

	private IEnumerator OnSelectSequence()
	{
		animation.Play("MenuListEntry_Select");
		while(animation.isPlaying)
		{
			Debug.Log("animation is playing");
			yield return new WaitForSeconds(0.1f);
		}
		Debug.Log("animation DONE playing");
		if(!string.IsNullOrEmpty(m_Experience))
		{
			Application.LoadLevelAsync(m_Experience);
			this.SendMessageUpwards("OnLoadScene");
		}
	}
}
