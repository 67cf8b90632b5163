/*
 * Checks the game's sounds through the engine host: that a mute survives a restart, that sound is
 * on when nothing is saved, and that the start screen and the UI buttons play their clips in
 * order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests
{
	/// <summary>
	/// Start(false) is the restart: the mute checks expect the saved volume to outlive it.
	/// </summary>
	static void Start(bool newData = true) { EngineHost.Reset(newData); Scene.Build(); EngineHost.Frame(); }
	static void Press(string button, int frames = 1) { Assert.True(EngineHost.Click(button)); EngineHost.Frame(frames); }

	[Fact]
	public void MuteIsSavedSoTheNextStartIsSilent()
	{
		Start();
		Press("Mute");
		Assert.Equal(0, AudioController.GetGlobalVolume());
		Start(false);
		Assert.Equal(0, AudioController.GetGlobalVolume());
		Press("Play", 2);
		// While muted, the clip is started but not heard: Playing lists it and Heard does not.
		Assert.Contains("UI_Select", AudioController.Playing);
		Assert.DoesNotContain("UI_Select", AudioController.Heard);
	}

	[Fact]
	public void SoundIsOnWhenUnsetAndMuteTogglesBack()
	{
		Start();
		Assert.Equal(1, AudioController.GetGlobalVolume());
		Press("Mute");
		Press("Mute");
		Start(false);
		Assert.Equal(1, AudioController.GetGlobalVolume());
	}

	[Fact]
	public void SoundsOnStartAndUiButtonsPlayTheirClips()
	{
		Start();
		Assert.Contains("Amb_Cave", AudioController.Heard);
		Press("Play", 2);
		Press("ChallengeButton");
		Press("CharacterSelectButton", 2);
		Press("CharacterBack");
		var ui = Object.FindObjectOfType<UIAudioHandler>();
		ui.Tick();
		ui.TabMinor();
		ui.Custom("Coin");
		Object.FindObjectOfType<PlayAudioAnim>().PlayClip("Swing");
		string[] want = { "UI_Select", "UI_Tab", "UI_Select_Costume", "UI_Back", "UI_Select", "UI_Tab_Minor", "Coin", "Swing" };
		// Only the wanted names are kept from Heard, in order, so other sounds between them don't
		// matter; UI_Select must appear twice.
		Assert.Equal(want, AudioController.Heard.Where(want.Contains));
	}
}
