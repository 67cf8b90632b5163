/*
 * Plays named clips at this object's position and toggles global volume between 0 and 1, saving
 * the result under the PlayerPrefs key Mute, which Start applies again with a default of 1.
 */
using UnityEngine;

public class PlayAudioAnim : MonoBehaviour 
{
	static bool mute = false;

	private AudioController audioController;

	private void Start()
	{
		AudioController.SetGlobalVolume(PlayerPrefs.GetInt ("Mute", 1));
	}

	public void PlayClip(string clipName)
	{
        AudioController.Play(clipName, this.transform.position, null);
	}

	public void MuteAudio()
	{
		// Any volume other than exactly 0 becomes 0, and 0 becomes 1.
		AudioController.SetGlobalVolume (AudioController.GetGlobalVolume() == 0 ? 1 : 0);
		mute = AudioController.GetGlobalVolume() == 0;
		PlayerPrefs.SetInt ("Mute", Mathf.RoundToInt(AudioController.GetGlobalVolume()));
		PlayerPrefs.Save ();
	}
}
