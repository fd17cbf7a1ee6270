/*
 * Spawns named particle effects from an inspector list. Each overload takes the first entry whose
 * name matches and instantiates a copy of its particle system at a transform's pose or a world
 * position. It attaches ParticleAutoDestruct so the copy removes itself when finished, can prewarm
 * the copy, and may play a sound. A name with no match returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParticlePlayer : MonoBehaviour
{
	/// <summary>
	/// One configurable effect. chanceToPlaySound is compared against a uniform roll from 0 to 1,
	/// so 0 never plays the sound.
	/// </summary>
	[Serializable]
	public class ParticleEffect
	{
		public string particleName;

		public ParticleSystem partSystem;

		public int numParticles;

		public string sfxId;

		public float chanceToPlaySound;
	}

	public List<ParticleEffect> particles;
	
	/// <summary>
	/// Shortcut for a Vector3 position with no prewarm.
	/// </summary>
	public GameObject playParticleEffect(string pName, Vector3 location)
	{
		return playParticleEffect(pName, location, 0f);

	}

	public GameObject playParticleEffect(string pName, Transform location, float preWarmAmount)
	{
		foreach (ParticleEffect particle in particles)
		{
			if (particle.particleName.Equals(pName))
			{
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(particle.partSystem.gameObject);
				// Copies the rotation as well; the Vector3 overload keeps the prefab's own
				// rotation.
				gameObject.transform.position = location.position;
				gameObject.transform.rotation = location.rotation;
				gameObject.AddComponent<ParticleAutoDestruct>();
				// With 0 the effect starts fresh. Otherwise Simulate advances it by that many
				// seconds, with children and from a restart, so it appears already in progress.
				// Simulate leaves the system paused, so Play is called again to resume it.
				if (preWarmAmount == 0)
				{
					gameObject.GetComponent<ParticleSystem>().Play();
				}
				else
				{
					gameObject.GetComponent<ParticleSystem>().Play();
					gameObject.GetComponent<ParticleSystem>().Simulate(preWarmAmount, true, true);
					gameObject.GetComponent<ParticleSystem>().Play();
				}
				
				ScDebug.Log("playing particle effect " + pName);
				// The sound needs a non-empty sfxId and a roll below the chance; for example, 0.3
				// plays on roughly three in ten spawns.
				if (particle.sfxId != "" && UnityEngine.Random.Range(0f,1.0f) < particle.chanceToPlaySound)
				{
					AudioController.Play(particle.sfxId, location);
				}
				return gameObject;
			}
		}
		return null;
	}

	public GameObject playParticleEffect(string pName, Vector3 location, float preWarmAmount)
	{
		foreach (ParticleEffect particle in particles)
		{
			if (particle.particleName.Equals(pName))
			{
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(particle.partSystem.gameObject);
				gameObject.transform.position = location;
				gameObject.AddComponent<ParticleAutoDestruct>();
				if (preWarmAmount == 0)
				{
					gameObject.GetComponent<ParticleSystem>().Play();
				}
				else
				{
					gameObject.GetComponent<ParticleSystem>().Play();
					gameObject.GetComponent<ParticleSystem>().Simulate(preWarmAmount, true, true);
					gameObject.GetComponent<ParticleSystem>().Play();
				}
				
				ScDebug.Log("playing particle effect " + pName);
				if (particle.sfxId != "" && UnityEngine.Random.Range(0f,1.0f) < particle.chanceToPlaySound)
				{
					AudioController.Play(particle.sfxId, location);
				}
				return gameObject;
			}
		}
		return null;
	}
}
