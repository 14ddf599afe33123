/*
 * Plays a randomly chosen voice line for the player, by phrase category, through one AudioSource.
 * A static instance set in Awake lets other scripts call PlayPhrase without a reference. A request
 * is dropped while a line is playing. Otherwise each phrase entry with the requested state rolls
 * its own chance before one of its clips is picked.
 */
using UnityEngine;

[System.Serializable]
public class Audio_PlayerPhrase
{
    public Audio_PlayerVoiceController.PhraseState state;
    public AudioClip[] clips;
    /// <summary>
    /// Probability from 0 to 1 that a request for this state is voiced. A Random.value above it
    /// skips the line.
    /// </summary>
    public float chanceToSay = 0.5f;
}

public class Audio_PlayerVoiceController : MonoBehaviour
{
    public enum PhraseState
    {
        EnemyTargeted,
        EnemyHit,
        Shop,
        Objective,
        Idle,
        Money
    }

    private static Audio_PlayerVoiceController _instance;

    public static Audio_PlayerVoiceController instance
    {
        get
        {
            return _instance;
        }
    }

    public Audio_PlayerPhrase[] phrases;

    public AudioSource audioSource;

    void Awake()
    {
        audioSource.loop = false;
        _instance = this;
    }

    /// <summary>
    /// Plays the phrase.
    /// </summary>
    /// <param name="state">State.</param>
    public void PlayPhrase(PhraseState state) 
    {
        // A line already playing is never interrupted. The new request is discarded, not queued.
        if(audioSource.isPlaying)
        {
            return;
        }

        foreach(Audio_PlayerPhrase phrase in phrases)
        {
            if(phrase.state == state)
            {
                // Random.value lies in [0,1], so 0.5 voices about half of the requests. A failed
                // roll returns at once, so any later entry with the same state is not tried.
                if(Random.value > phrase.chanceToSay) {
                    return;
                } else {
                    // The integer Random.Range excludes its upper bound, so the index runs from 0
                    // to clips.Length - 1.
                    audioSource.clip = phrase.clips[Random.Range(0, phrase.clips.Length)];
                    audioSource.Play();
                }
            }
        }
    }

    /// <summary>
    /// Plays the phrase with the delay.
    /// </summary>
    /// <param name="state">State.</param>
    public void PlayPhrase(PhraseState state, float delay)
    {
        if(audioSource.isPlaying)
        {
            return;
        }

        foreach(Audio_PlayerPhrase phrase in phrases) {
            if(phrase.state == state) {
                if(Random.value > phrase.chanceToSay) {
                    return;
                } else {
                    audioSource.clip = phrase.clips[Random.Range(0, phrase.clips.Length)];
                    // The clip is set now and started after delay seconds through Invoke, which
                    // finds PlayClip by its name string. Until it starts, isPlaying stays false.
                    Invoke("PlayClip", delay);
                }
            }
        }
    }

    private void PlayClip()
    {
        audioSource.Play();
    }
}
