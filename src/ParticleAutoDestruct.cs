/*
 * Destroys its GameObject once the attached particle system is no longer emitting and has no live
 * particles.
 */
using UnityEngine;

public class ParticleAutoDestruct : MonoBehaviour
{
	void Update()
	{
		if(!GetComponent<ParticleSystem>().IsAlive())
			Destroy(gameObject);
	}
}
