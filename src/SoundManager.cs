/*
 * Controls the music and sound category volumes through AudioController and keeps the chosen
 * levels in DataManager's persistent object. Pausing mutes both categories without changing the
 * saved levels, so restoreMusic can bring them back. Start applies the saved levels and starts the
 * ambient track.
 */
using UnityEngine;

public class SoundManager : CustomUnitySingletonPersistent<SoundManager>
{
    const string startMusicName = "AmbianceMusic1";
	const string musicCategoryName = "Music";
	const string soundCategoryName = "Sound";

	internal bool isPaused = false;

	public void pauseAllMusic(){
		isPaused = true;
		AudioController.SetCategoryVolume ( musicCategoryName, 0f);
		AudioController.SetCategoryVolume ( soundCategoryName, 0f);

	}

	public void restoreMusic(){
		// Acts only after pauseAllMusic, so a call while unpaused leaves the volumes untouched.
		if (isPaused) {
			isPaused = false;
			AudioController.SetCategoryVolume (musicCategoryName, DataManager.Instance.persistentObject.musicVolume);
			AudioController.SetCategoryVolume (soundCategoryName, DataManager.Instance.persistentObject.soundVolume);
		}
	}

	public float musicVolume {
		get {
			return DataManager.Instance.persistentObject.musicVolume; 
		}
		set {
			DataManager.Instance.persistentObject.musicVolume = value;
			AudioController.SetCategoryVolume ( musicCategoryName, value ); 

			// Any new music volume also starts the start track when it is not already playing.
			if (!AudioController.IsPlaying (startMusicName))
                AudioController.PlayMusic (startMusicName);
		}
	}

	public float soundVolume {
		get {
			return DataManager.Instance.persistentObject.soundVolume;
		}
		set {
			DataManager.Instance.persistentObject.soundVolume = value;
			AudioController.SetCategoryVolume ( soundCategoryName, value ); 
		}
	}

	public bool musicEnabled {
		// Levels of 0.1 or below count as off, so 0.05 reads as disabled; the setter writes
		// exactly 1 or 0.
		get { return DataManager.Instance.persistentObject.musicVolume > 0.1f; }
		set { musicVolume = (value ? 1 : 0); }
	}

	public bool soundEnabled {
		get { return DataManager.Instance.persistentObject.soundVolume > 0.1f; }
		set { soundVolume = (value ? 1 : 0); }
	}

	void Start()
	{
		AudioController.SetCategoryVolume ( musicCategoryName, DataManager.Instance.persistentObject.musicVolume );
		AudioController.SetCategoryVolume ( soundCategoryName, DataManager.Instance.persistentObject.soundVolume );

        AudioController.PlayMusic (startMusicName);
    }

    public void restartMusic(){
        AudioController.PlayMusic(startMusicName);
    }
}
