using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
	public int musicState = 1; //1 - Menu, 2 - Battle, 3 - Match Over (music stops), 4 - Victory
	private int playingState;
	private int battleTrack = 1;

	public AudioMixer mixer;
	public AudioSource musicSource;
	public AudioClip menuMusic;
	public AudioClip[] battleMusic;
	public AudioClip victoryMusic;

	public float lowpassCutoff = 800f;
	public float openCutoff = 22000f;

	void Awake() {
		musicSource.ignoreListenerPause = true; //victory music plays while the match over pause holds the other sounds
	}

	void Update() {
		if (musicState != playingState) { //switch the music when the state changes
			playingState = musicState;
			if (musicState == 1) {
				PlayMusic(menuMusic);
			} else if (musicState == 2) {
				PlayMusic(battleMusic[battleTrack - 1]);
			} else if (musicState == 3) {
				musicSource.Stop();
			} else if (musicState == 4) {
				PlayMusic(victoryMusic);
			}
		}
	}

	private void PlayMusic(AudioClip track) {
		musicSource.clip = track;
		musicSource.loop = true;
		musicSource.Play();
	}

	public void StartBattleMusic(int track) {
		battleTrack = track;
		musicState = 2;
		playingState = 2;
		PlayMusic(battleMusic[track - 1]);
	}

	public void Lowpass(bool muffled) { //muffles the music while paused
		mixer.SetFloat("MusicLowpass", muffled ? lowpassCutoff : openCutoff);
	}

	public void SetMusicLvl(float decibels) {
		mixer.SetFloat("MusicVolume", decibels);
	}

	public void SetSFXLvl(float decibels) {
		mixer.SetFloat("SFXVolume", decibels);
	}
}
