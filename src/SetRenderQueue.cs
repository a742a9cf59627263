/*
 * Sets the render queue of the materials on every renderer in this object and its children. At
 * Awake each material slot takes its value from m_queues; SetOn gives one value to every material
 * instead.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
	/// <summary>
	/// These are queue values indexed by material slot. Slots past the end of the array keep their
	/// current queue.
	/// </summary>
	[SerializeField]
	protected int[]   m_queues = new int[]{3000};

	protected void Awake()
	{
		SetRecursive ();
	}

	public void SetRecursive()
	{
		Renderer[] allChildRenderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in allChildRenderers)
		{			
			int queue = 0;
			foreach(Material mat in rend.materials)
			{
				if(queue >= m_queues.Length)
					break;
				
				mat.renderQueue = m_queues[queue];
				++queue;
			}			
		}
	}

	public static void SetOn(GameObject target, int queue)
	{
		Renderer[] allRenderers = target.GetComponentsInChildren<Renderer>();
		foreach(Renderer rend in allRenderers)
		{			
			foreach(Material mat in rend.materials)
			{
				mat.renderQueue = queue;
			}			
		}		
	}
}
