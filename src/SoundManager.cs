/*
 * Plays all game audio through the static instance. Each play method requires SavingScript's
 * soundON or musicON to be 1, so settings changes apply on the next call. Music picks its clip
 * from the active scene's build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour {

    public static SoundManager instance = null;

    public AudioSource carrotSource1, carrotSource2, carrotSource3, jumpSource, otherSource, other2Source, cutsceneSource, keySource, musicSource;

    private int carrotCounter = 0;

    public AudioClip jump, doubleJump, spring_jump, collect_carrot, collect_key, end_level, obstacle, death, kill_enemy, ui_button_active, ui_button_unactive, music, menuMusic, startAnimMusic, lever, fuse, swoosh, explosion, explosion_flag;

    void Awake()
    {
        // The first SoundManager to wake becomes instance; any later one destroys its own
        // GameObject.
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
    }

    public void StartMusic()
    {
		if (SavingScript.instance.musicON == 1)
        {
            if (music != null)
            {
                // Build index above 1 plays level music, index 1 plays menu music, and index 0
                // plays nothing.
                if (SceneManager.GetActiveScene().buildIndex > 1)
                {
                    musicSource.clip = music;
                    musicSource.Play();
                }
            }

            if (menuMusic != null)
            {
                if (SceneManager.GetActiveScene().buildIndex == 1)
                {
                    musicSource.clip = menuMusic;
                    musicSource.Play();
                }
            }
        }      
    }

    public void StartAnimMusic()
    {
		if (SavingScript.instance.musicON == 1 && startAnimMusic != null)
        {
            musicSource.clip = startAnimMusic;
            musicSource.Play();
        }
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    /// <summary>
    /// Reuses the given source, so a new clip cuts off whatever that source was playing.
    /// </summary>
    public void PlaySingle(AudioClip clip, AudioSource audioSource)
    {
        if (clip != null)
			if (SavingScript.instance.soundON == 1)
            {
                audioSource.clip = clip;
                audioSource.Play();
			}
	}

    /// <summary>
    /// Rotates over three sources with the counter going 0, 1, 2, 0, so up to three quick pickups
    /// overlap; a fourth restarts the first source.
    /// </summary>
    public void PlayCarrotSoundSingle()
    {
		if (collect_carrot != null)
			if (SavingScript.instance.soundON == 1) 
            {
                if (carrotCounter == 0)
                {
                    carrotCounter = 1;
                    carrotSource1.clip = collect_carrot;
                    carrotSource1.Play();
                }
                else if (carrotCounter == 1)
                {
                    carrotCounter = 2;
                    carrotSource2.clip = collect_carrot;
                    carrotSource2.Play();
                }
                else if (carrotCounter == 2)
                {
                    carrotCounter = 0;
                    carrotSource3.clip = collect_carrot;
                    carrotSource3.Play();
                }
            }
	}
}
