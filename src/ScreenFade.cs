/*
 * Fades the UISprite on this object by changing its alpha at the per-second rate held in
 * alphaChange. FadeUp goes from opaque to clear and then disables the sprite; FadeDown goes from
 * clear to opaque and leaves the sprite enabled.
 */
using UnityEngine;

public class ScreenFade : MonoBehaviour
{
	public bool	m_FadeUpOnStart;

	private float alphaChange;

	void OnEnable()
	{
		alphaChange = 0;
		GetComponent<UISprite>().enabled = true;
		
		if(m_FadeUpOnStart)
		{
			FadeUp(1);
		}
	}

	void Update () {
		if(alphaChange != 0)
		{
			Color col = GetComponent<UISprite>().color;
			col.a += alphaChange * Time.deltaTime;

			if(alphaChange < 0 && col.a <= 0)
			{
				col.a = 0;
				alphaChange = 0;
				GetComponent<UISprite>().enabled = false;
			}
			else if(alphaChange > 0 && col.a >= 1)
			{
				col.a = 1;
				alphaChange = 0;				
			}

			GetComponent<UISprite>().color = col;
		}
	}

	public void FadeUp(float duration = 1f)
	{
		// A duration of 2 gives -0.5 per second, so Update takes alpha from 1 down to 0 over two
		// seconds.
		alphaChange = -1 / duration;
		SetAlpha (1);
		GetComponent<UISprite>().enabled = true;
	}

	public void FadeDown(float duration = 1f)
	{
		alphaChange = 1 / duration;
		SetAlpha (0);
		GetComponent<UISprite>().enabled = true;
	}

	void SetAlpha(float alpha)
	{
		Color col = GetComponent<UISprite>().color;
		col.a = alpha;
		GetComponent<UISprite>().color = col;
	}
	public void SetBlack()
	{
		alphaChange = 0;
		SetAlpha (1);
		GetComponent<UISprite>().enabled = true;
	}

}
