/*
 * A pooled particle effect that starts playing on Initialize and returns itself to the pool once
 * its system is no longer alive.
 */
using UnityEngine;

public class HealParticle : PooledObject
{
	private ParticleSystem particleSystem;

	public override void Initialize()
	{
		if (!particleSystem)
		{
			particleSystem = GetComponent<ParticleSystem>();
		}
		
		GetComponent<ParticleSystem>().Play();	
	}
	
	private void Update()
	{
		// The null check stops it returning to the pool before Initialize has cached the system.
		if (particleSystem && !particleSystem.IsAlive())
		{
			ReturnToPool();
		}
	}
}
