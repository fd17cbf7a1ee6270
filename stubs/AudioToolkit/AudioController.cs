// Stands in for ClockStone Audio Toolkit's AudioController: plays by audio ID (silently), keeps category volumes and pitches and the music playlist.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : SingletonMonoBehaviour<AudioController> {
	// the playlist the game's AudioManager prefab was set up with
	public string[] musicPlaylist = new string[] { "MainMenu", "MainMenu2" };

	Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
	Dictionary<string, float> categoryPitches = new Dictionary<string, float>();
	AudioObject currentMusic;
	int playlistIndex;

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// the live controller; one is made (kept across level loads) when none exists
	static AudioController Controller {
		get {
			AudioController c = Instance;
			if (c == null) {
				GameObject go = new GameObject("AudioController");
				DontDestroyOnLoad(go);
				c = go.AddComponent<AudioController>();
				instance = c;
			}
			return c;
		}
	}

	// sound objects are kept under the controller (at the given place), not under the game's objects
	AudioObject NewAudioObject(string audioID, Vector3 position, float volume, float delay, bool loop) {
		GameObject go = new GameObject("AudioObject " + audioID);
		go.transform.parent = transform;
		go.transform.position = position;
		AudioObject ao = go.AddComponent<AudioObject>();
		ao.audioID = audioID;
		ao.volume = volume;
		ao.delay = delay;
		ao.loop = loop;
		return ao;
	}

	public static AudioObject Play(string audioID) {
		return Play(audioID, 1f, 0f);
	}

	public static AudioObject Play(string audioID, float volume, float delay) {
		AudioController c = Controller;
		return c.NewAudioObject(audioID, c.transform.position, volume, delay, false);
	}

	public static AudioObject Play(string audioID, Vector3 worldPosition) {
		return Play(audioID, worldPosition, 1f, 0f);
	}

	public static AudioObject Play(string audioID, Vector3 worldPosition, float volume, float delay) {
		return Controller.NewAudioObject(audioID, worldPosition, volume, delay, false);
	}

	public static AudioObject Play(string audioID, Transform parentObj) {
		return Play(audioID, parentObj, 1f, 0f);
	}

	public static AudioObject Play(string audioID, Transform parentObj, float volume, float delay) {
		AudioController c = Controller;
		return c.NewAudioObject(audioID, parentObj != null ? parentObj.position : c.transform.position, volume, delay, false);
	}

	public static AudioObject PlayMusic(string audioID) {
		AudioController c = Controller;
		StopMusic();
		c.currentMusic = c.NewAudioObject(audioID, c.transform.position, 1f, 0f, true);
		return c.currentMusic;
	}

	public static void StopMusic() {
		AudioController c = Controller;
		if (c.currentMusic != null) {
			c.currentMusic.Stop();
		}
		c.currentMusic = null;
	}

	/// <summary>
	/// This stub ignores fadeOut and stops the music at once, whereas the Audio Toolkit fades the
	/// music out over that many seconds.
	/// </summary>
	public static void StopMusic(float fadeOut) {
		StopMusic();
	}

	public static string[] GetMusicPlaylist() {
		return Controller.musicPlaylist;
	}

	public static void SetMusicPlaylist(string[] playlist) {
		AudioController c = Controller;
		c.musicPlaylist = playlist;
		c.playlistIndex = 0;
	}

	public static AudioObject PlayMusicPlaylist() {
		AudioController c = Controller;
		if (c.musicPlaylist == null || c.musicPlaylist.Length == 0) return null;
		string track = c.musicPlaylist[c.playlistIndex % c.musicPlaylist.Length];
		c.playlistIndex++;
		return PlayMusic(track);
	}

	/// <summary>
	/// This stub only stores the volume, and nothing here reads it back, whereas the Audio Toolkit
	/// applies it to the sounds in that category.
	/// </summary>
	public static void SetCategoryVolume(string name, float volume) {
		Controller.categoryVolumes[name] = volume;
	}

	public static void SetCategoryPitch(string name, float pitch) {
		Controller.categoryPitches[name] = pitch;
	}
}
