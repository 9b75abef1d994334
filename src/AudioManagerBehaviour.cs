/*
 * Plays the game's sounds: named UI clips, the talking blip, and footsteps that loop while the
 * player walks. Words to pronounce go to the web page's speech with the current language code;
 * there is nothing to say for an empty word.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManagerBehaviour : MonoBehaviour
{
    public static AudioManagerBehaviour instance;
    public AudioSource uiSource;
    public AudioSource talkSource;
    public AudioSource walkingSource;
    public List<AudioClip> uiClips = new List<AudioClip>();

    void Awake()
    {
        instance = this;
    }

    public void PlayUiSound(string clipName)
    {
        foreach (AudioClip clip in uiClips)
        {
            if (clip.name == clipName)
            {
                uiSource.clip = clip;
                uiSource.Play();
            }
        }
    }

    public void PlayTalkSound()
    {
        talkSource.Play();
    }

    public void StartWalking()
    {
        if (!walkingSource.isPlaying)
        {
            walkingSource.Play();
        }
    }

    public void StopWalking()
    {
        walkingSource.Stop();
    }

    public void SubmitWebGLEvent(string word)
    {
        if (string.IsNullOrEmpty(word))
        {
            return;
        }
        Application.ExternalCall("Speak", word, LocalizationManager.instance.currentLanguageCode);
    }
}
