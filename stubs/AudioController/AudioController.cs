// Stand-in for the Audio Toolkit's AudioController, not the toolkit: keeps which named clips play, the
// global volume and mute; a play while muted or at zero volume is not heard.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public static readonly List<string> Heard = new List<string>();
	public static readonly HashSet<string> Playing = new HashSet<string>();
	static float volume = 1;
	static bool muted;

	public static void Play(string name)
	{
		Playing.Add(name);
		if (!muted && volume > 0)
			Heard.Add(name);
	}

	public static void Play(string name, Vector3 position, Transform parent) { Play(name); }
	public static void Stop(string name) { Playing.Remove(name); }
	public static bool IsPlaying(string name) { return Playing.Contains(name); }
	public static void SetGlobalVolume(float value) { volume = value; }
	public static float GetGlobalVolume() { return volume; }
	public static void MuteSound(bool mute) { muted = mute; }

	public static void Reset()
	{
		Heard.Clear();
		Playing.Clear();
		volume = 1;
		muted = false;
	}
}
