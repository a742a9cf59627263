/*
 * Destroys this whole game object once its particle system is no longer alive.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDestructParticleSystem : MonoBehaviour
{
	void LateUpdate()
	{		
		if(!particleSystem.IsAlive())
		{
			Destroy (this.gameObject);
		}
	}
}
