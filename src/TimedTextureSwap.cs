/*
 * Swaps the renderer's main texture through m_Textures at a fixed interval, either in order or at
 * random. Start runs as a coroutine that loops for the object's lifetime, and it does nothing when
 * there are fewer than two textures or no renderer.
 */
using UnityEngine;
using System.Collections;

public class TimedTextureSwap : MonoBehaviour {

	public enum SwapOrder
	{
		Linear,
		Random
	}

	public Texture[] m_Textures;
	public SwapOrder m_SwapOrder;
	public float m_TimeBetweenSwaps = 0.2f;

	/// <summary>
	/// The index starts at 0, but the first Linear swap moves to index 1, and this script never
	/// applies texture 0 at start.
	/// </summary>
	private int m_CurrentTextureIndex;

	IEnumerator Start () {
		
		if(m_Textures.Length > 1 && renderer != null)
		{
			while(true)
			{
				yield return new WaitForSeconds(m_TimeBetweenSwaps);

				switch(m_SwapOrder)
				{
				case SwapOrder.Linear:
					++m_CurrentTextureIndex;
					if(m_CurrentTextureIndex >= m_Textures.Length)
					{
						m_CurrentTextureIndex = 0;
					}
					break;
				case SwapOrder.Random:
					// Range excludes its upper bound, so indices run from 0 to Length-1, and the
					// current texture may be picked again.
					m_CurrentTextureIndex = UnityEngine.Random.Range (0, m_Textures.Length);
					break;
				}
				renderer.material.mainTexture = m_Textures[m_CurrentTextureIndex];
			}
		}

	}
}
