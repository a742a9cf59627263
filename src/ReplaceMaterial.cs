/*
 * At Start, puts m_MaterialReplacement into every material slot whose main texture matches
 * m_MaterialOriginal's, across the renderers of this object and its children; other slots keep
 * their material.
 */
using UnityEngine;

public class ReplaceMaterial : MonoBehaviour
{
	public Material m_MaterialOriginal;
	public Material m_MaterialReplacement;

	void Start () {
		Renderer[] allRenderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in allRenderers)
		{
			Material[] newMaterials = new Material[rend.materials.Length];
			for(var i = 0; i < newMaterials.Length; ++i)
			{
				// Slots are matched by main texture, not by material, so any material using the
				// same texture is replaced.
				if(rend.materials[i].mainTexture == m_MaterialOriginal.mainTexture)
				{
					newMaterials[i] = m_MaterialReplacement;
				}
				else
				{
					newMaterials[i] = rend.materials[i];
				}
			}

			rend.materials = newMaterials;
		}
	}
}
