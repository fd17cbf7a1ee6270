/*
 * A single persistent music player. The first instance survives scene loads and starts the main
 * menu clip, and any later copy destroys itself. PlayClip stops the current track and starts the
 * given clip on the same AudioSource.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public static MusicManager mm;

	public AudioClip mainMenu;

	public AudioClip actionCam;

	public AudioClip afterActionReport;

	public AudioClip gameOver;

	public AudioClip planningMarketplace;

	public AudioClip credits;

	private void Awake()
	{
		// A second manager from a reloaded scene removes its whole GameObject, leaving the first
		// one playing.
		if (mm != null)
		{
			Destroy(gameObject);
			return;
		}
		mm = this;
		DontDestroyOnLoad(gameObject);
		audio.clip = mainMenu;
		audio.Play();
	}

	private void Update()
	{
	}

	public void PlayClip(AudioClip clip)
	{
		audio.Stop();
		audio.clip = clip;
		audio.Play();
		ScDebug.Log("now playing " + clip.name);
	}
}
