/*
 * Checks the emoji trophies panel, which is built from the saved EmojiUnlocked string, and the
 * in-round emoji popup with its pop-in, timed fade and reuse. Start builds the scene with or
 * without fresh data, and OpenTrophies opens the panel. Play goes from the menu into a running
 * round. ShowEmoji presses the emoji button and finds the popup clone by name.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EmojiTests
{
	static void Start(bool newData = true)
	{
		EngineHost.Reset(newData);
		Scene.Build();
		EngineHost.Frame();
	}

	static void OpenTrophies()
	{
		EngineHost.Click("TrophiesButton");
		EngineHost.Frame();
	}

	static void Play()
	{
		Start();
		EngineHost.Click("Play");
		EngineHost.Frame();
		EngineHost.Tap();
		EngineHost.Frame(2);
	}

	static GameObject ShowEmoji()
	{
		EngineHost.Click("EmojiButton");
		EngineHost.Frame();
		return GameObject.Find("EmojiPopup(Clone)");
	}

	[Fact]
	public void SavedUnlocksMakeTheirTrophiesOpenTheirInfo()
	{
		EngineHost.Reset();
		PlayerPrefs.SetString("EmojiUnlocked", "Cool+");
		PlayerPrefs.Save();
		// The prefs are written and saved after the reset, and false keeps them through the build.
		Start(false);
		OpenTrophies();
		// The trailing plus adds no empty entry: only Cool is unlocked.
		Assert.Equal(new[] { "Cool" }, EmojiTrophyPanel.unlockedEmoji);
		EngineHost.Click("Trophy_Happy");
		EngineHost.Frame();
		// Happy is locked here, so its trophy opens no info.
		Assert.Null(GameObject.Find("TrophyInfo"));
		EngineHost.Click("Trophy_Cool");
		EngineHost.Frame();
		Assert.Equal("Cool", GameObject.Find("TrophyName").GetComponent<Text>().text);
		Assert.Equal("Score 6000", GameObject.Find("TrophyText").GetComponent<Text>().text);
	}

	[Fact]
	public void PopupPopsInFadesAndIsReusedAfterReturning()
	{
		Play();
		GameObject popup = ShowEmoji();
		var anim = popup.GetComponent<Animator>();
		Assert.Equal("Emojis", popup.transform.parent.name);
		Assert.Equal(new Vector3(0, -1.5f, 0), popup.transform.localPosition);
		Assert.Equal("Happy", popup.GetComponent<Image>().sprite.name);
		Assert.True(anim.GetBool("PopIn"));
		// The fade falls between frame 110 and frame 122, on either side of the 2 s idle time.
		EngineHost.Frame(110);
		Assert.False(anim.GetBool("FadeOut"));
		EngineHost.Frame(12); // idleTime 2s
		Assert.True(anim.GetBool("FadeOut"));

		EngineHost.Frame(29);
		Assert.True(popup.activeSelf);
		EngineHost.Frame(); // the fade's end event hands it back
		Assert.False(popup.activeSelf);
		// The same object comes back and no second clone is made under Emojis.
		Assert.Same(popup, ShowEmoji());
		Assert.Equal(1, popup.transform.parent.childCount);
	}

	[Fact]
	public void ReopeningThePanelRebuildsTheUnlocks()
	{
		Start();
		PlayerPrefs.SetString("EmojiUnlocked", "Cool+");
		OpenTrophies();
		// Hiding the panel makes the next OpenTrophies open it afresh, which must reread the
		// changed prefs and drop Cool.
		GameObject.Find("Trophies").SetActive(false);
		PlayerPrefs.SetString("EmojiUnlocked", "Happy");
		OpenTrophies();
		Assert.Equal(new[] { "Happy" }, EmojiTrophyPanel.unlockedEmoji);
		Assert.True(GameObject.Find("Trophy_Happy").GetComponent<Button>().interactable);
		Assert.False(GameObject.Find("Trophy_Cool").GetComponent<Button>().interactable);
	}

	[Fact]
	public void EarlyFadeCancelsTheScheduledOneOnTheReusedPopup()
	{
		Play();
		GameObject popup = ShowEmoji();
		var anim = popup.GetComponent<Animator>();
		popup.GetComponent<EmojiPopup>().FadeOut();
		Assert.True(anim.GetBool("FadeOut"));
		anim.ResetTrigger("FadeOut"); // the fade transition used the trigger
		EngineHost.Frame(60);
		Assert.False(popup.activeSelf);
		ShowEmoji();
		// 140 frames after the first show, the early fade has cancelled its scheduled fade; the
		// new one fades 140 frames after its own show.
		EngineHost.Frame(80); // past the first popup's 2s
		Assert.False(anim.GetBool("FadeOut"));
		EngineHost.Frame(60);
		Assert.True(anim.GetBool("FadeOut"));
	}
}
