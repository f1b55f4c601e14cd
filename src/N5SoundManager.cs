/*
 * Plays looping background tracks and one-shot effects in response to broadcast events, with one
 * AudioSource per clip added to this GameObject in Awake. The handlers index the source arrays by
 * enum value, so the clip order in arrayBGM and arrayFx has to follow SOUND_BGM and SOUND_FX. A
 * persisted music toggle pauses or resumes every background source.
 */
using UnityEngine;

public class N5SoundManager : MonoBehaviour {
	
	/// <summary>
	/// Set to this instance in Awake and cleared in OnDestroy, so it holds the most recently
	/// awakened manager.
	/// </summary>
	public static N5SoundManager Static = null;

	public AudioClip[] arrayBGM;
	public AudioClip[] arrayFx;

	private AudioSource[] arrayComponentBGM;
	private AudioSource[] arrayComponentFx;

	private bool enableMusic = true;

	public bool IsEnableMusic() {
		return enableMusic;
	}

	public void EnableMusic(bool inEnable) {
		enableMusic = inEnable;

		// Saved as 1 or 0 under ENABLE_MUSIC and read back in Awake. Pause and UnPause keep each
		// track's position.
		PlayerPrefs.SetInt("ENABLE_MUSIC", enableMusic ? 1 : 0);

		foreach(AudioSource aSource in arrayComponentBGM) {
			if(enableMusic) {		// activate

				aSource.UnPause();


			} else {				// deactivate

				aSource.Pause();

			}
		}
	}

	void Awake() {
		Static = this;
		// A missing key reads as 1, so music starts enabled on first run.
		enableMusic = PlayerPrefs.GetInt("ENABLE_MUSIC", 1) == 1;

		LsEventListener.AddListener("EVENT_PLAY_SOUND_FX", this);
		LsEventListener.AddListener("EVENT_PLAY_SOUND_BGM", this);
		LsEventListener.AddListener("EVENT_STOP_SOUND_BGM", this);

		arrayComponentBGM = new AudioSource[arrayBGM.Length];
		arrayComponentFx = new AudioSource[arrayFx.Length];

		for(int i = 0 ; i < arrayComponentBGM.Length ; ++i) {
			arrayComponentBGM[i] = gameObject.AddComponent<AudioSource>();
			arrayComponentBGM[i].clip = arrayBGM[i];
			arrayComponentBGM[i].loop = true;
			arrayComponentBGM[i].playOnAwake = false;
		}

		for(int i = 0 ; i < arrayComponentFx.Length ; ++i) {
			arrayComponentFx[i] = gameObject.AddComponent<AudioSource>();
			arrayComponentFx[i].clip = arrayFx[i];
			arrayComponentFx[i].loop = false;
			arrayComponentFx[i].playOnAwake = false;
		}
	}

	void OnDestroy() {
		LsEventListener.RemoveListener(this);
		Static = null;
	}

	void EVENT_PLAY_SOUND_FX(SOUND_FX inFx) {
		// Only values in the range CATAPULT_FIRE up to but not including MAX are played; anything
		// else is ignored.
		if(inFx >= SOUND_FX.CATAPULT_FIRE && inFx < SOUND_FX.MAX) {
			// Stop then Play restarts the effect from the beginning even if it is still sounding.
			arrayComponentFx[(int)inFx].Stop();
			arrayComponentFx[(int)inFx].Play();
		}
	}

	void EVENT_PLAY_SOUND_BGM(SOUND_BGM inBGM) {
		if(inBGM >= SOUND_BGM.BGM_1 && inBGM < SOUND_BGM.MAX) {
			arrayComponentBGM[(int)inBGM].Play();
			// With music off the track starts paused, so EnableMusic(true) resumes it.
			if(enableMusic == false) {
				arrayComponentBGM[(int)inBGM].Pause();
			}
		}
	}

	void EVENT_STOP_SOUND_BGM(SOUND_BGM inBGM) {
		if(inBGM >= SOUND_BGM.BGM_1 && inBGM < SOUND_BGM.MAX) {
			// Stop rewinds the track, unlike the Pause used by EnableMusic.
			arrayComponentBGM[(int)inBGM].Stop();
		}
	}
}
