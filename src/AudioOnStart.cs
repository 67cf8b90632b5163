using UnityEngine;

/// <summary>
/// Plays the listed clips as soon as this object wakes. The last instance to wake replaces the
/// static reference.
/// </summary>
public class AudioOnStart : MonoBehaviour
{
    public static AudioOnStart instance = null;

    public string[] AudioToPlayOnStart;

    private void Awake()
    {
        instance = this;
        PlayInitialAudio();
    }

    //Play any initial audio clips marked to play on start.
    public void PlayInitialAudio()
    {
        for (int i = 0; i < AudioToPlayOnStart.Length; i++)
        {
            AudioController.Play(AudioToPlayOnStart[i]);
        }
    }
}
