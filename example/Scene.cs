/*
 * Assembles the game scene in code. Build passes Objects to EngineHost.Load, and Objects creates
 * each object with Obj, attaches components with Add, which sets serialized fields by name through
 * EngineHost.SetField, and wires buttons with Btn and AnimatedBtn. Objects builds systems, then
 * the world, then the UI, and the order matters: UIHandler comes last, after every screen it is
 * handed exists. Button callbacks that reach EndOfRound.instance or UIHandler.instance do the
 * lookup inside a lambda, at click time, because those components are added later in the same
 * build. The static Canvas is what Program.Show walks.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the game scene that the Unity project's scene file would hold: the objects and components of
/// src/ with their serialized fields and button wiring. It holds no game logic. Settings:
/// PROMO_LOAD (a CrossPromoBundleLoader.LoadType, default directLocalStreamingAssets), PROMO_URL (the
/// promo file server for cloudStorage and localNetwork, default http://127.0.0.1:8000) and PROMO_LOG (the
/// loader's DebugLogging.DebugTypes: None, Console or OnScreen, default Console).
/// </summary>
public static class Scene
{
	/// <summary>
	/// Set once the UI part of Objects runs; Program.Show reads its children as the list of
	/// screens.
	/// </summary>
	public static GameObject Canvas;

	public static void Build() => EngineHost.Load(Objects);

	/// <summary>
	/// Passing false to SetParent keeps the child's local position, rotation and scale as they are,
	/// so a new child sits at its parent's origin rather than at the world origin.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent.transform, false);
		g.SetActive(active);
		return g;
	}

	/// <summary>Adds a component and sets its fields: name, value, name, value...</summary>
	static T Add<T>(GameObject g, params object[] fields) where T : Component
	{
		T c = g.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2) EngineHost.SetField(c, (string)fields[i], fields[i + 1]);
		return c;
	}

	static Text Label(GameObject parent, string name, string text = "") => Add<Text>(Obj(name, parent), "text", text);

	/// <summary>
	/// The label goes on a child called name + "Label", which is why Program.Texts, finding a Text
	/// whose parent has a Button, prints it as [name: label]. onClick may be null for buttons whose
	/// listener is added later, as with Restore and Share.
	/// </summary>
	static Button Btn(GameObject parent, string name, string label, UnityAction onClick = null, bool active = true)
	{
		GameObject g = Obj(name, parent, active);
		var b = g.AddComponent<Button>();
		Label(g, name + "Label", label);
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	static Button AnimatedBtn(GameObject parent, string name, string label, UnityAction onClick = null)
	{
		Button b = Btn(parent, name, label, onClick);
		b.gameObject.AddComponent<Animator>();
		return b;
	}

	/// <summary>
	/// The prefab is named from the type and id, for example Level_FloorIsLava_2.
	/// GameController.Die later reads levelID and challengeType from the ChallengeModePrefab added
	/// here to build the progress key "FloorIsLavaChallenge" and raise it to 3.
	/// </summary>
	static GameObject LevelPrefab(challengeTypes type, int id)
	{
		GameObject level = EngineHost.Prefab("Level_" + type + "_" + id);
		Add<ChallengeModePrefab>(level, "levelID", id, "challengeType", type);
		GameObject reward = Obj("Reward", level);
		Add<AdventRewardMeshSpawner>(reward, "myType", type, "okayButton", Btn(reward, "RewardOkay", "Okay"));
		return level;
	}

	static void Objects()
	{
		// Systems
		GameObject game = Obj("Game");
		// GameController comes first among the systems; its Start calls EnterChallengeLevel.Init.
		Add<GameController>(game);
		// Enum.TryParse without ignoreCase is case-sensitive, so "cloudstorage" fails and falls
		// back to directLocalStreamingAssets, as does an unset variable.
		var promo = Enum.TryParse(Environment.GetEnvironmentVariable("PROMO_LOAD"), out CrossPromoBundleLoader.LoadType load) ? load : CrossPromoBundleLoader.LoadType.directLocalStreamingAssets;
		// One address serves both the cloud-storage and the local-network URL fields.
		string promoUrl = Environment.GetEnvironmentVariable("PROMO_URL") ?? "http://127.0.0.1:8000";
		GameObject crossPromo = Obj("CrossPromo");
		Add<CrossPromoPanelPopupOnStartup>(crossPromo); // starts before the loader, so it hears of the bundle set in the loader's Start
		var loader = Add<CrossPromoBundleLoader>(crossPromo, "loadType", promo, "generateCrossPromoGameObjects", true,
			"cloudStorageURL", promoUrl, "localNetworkURL", promoUrl);
		var promoLog = Enum.TryParse(Environment.GetEnvironmentVariable("PROMO_LOG"), out DebugLogging.DebugTypes log) ? log : DebugLogging.DebugTypes.Console;
		// An unset or unmatched PROMO_LOG gives DebugTypes.Console.
		EngineHost.SetField(loader, "logging", new DebugLogging(promoLog));
		Add<AppsFlyerManager>(game);
		var ads = Add<AdManager>(game);
		Add<AnalyticController>(game);
		Add<BannerRemoteSetting>(game);
		var gameCenter = Add<GameCenterHandler>(game);
		Add<AudioOnStart>(game, "AudioToPlayOnStart", new[] { "Amb_Cave" });
		var uiAudio = Add<UIAudioHandler>(game);
		var audioAnim = Add<PlayAudioAnim>(game);
		// The weights add up to 100, so EdUtils.PickMultiProbability rolls in [0, 100]. A roll of
		// 42 gives x2, 72 gives x3, 90 gives x5, and 97 gives x10; a roll of exactly 100 falls
		// through to the last entry, x10.
		Add<Jackpot>(game, "jackpotMultiples", new[] {
			new JackpotMultiple { jackPotMultiplier = 2, weight = 50 }, new JackpotMultiple { jackPotMultiplier = 3, weight = 30 },
			new JackpotMultiple { jackPotMultiplier = 5, weight = 15 }, new JackpotMultiple { jackPotMultiplier = 10, weight = 5 } });
		Add<ShareScreenSet>(game);
		GameObject events = Obj("EventSystem");
		Add<EventSystem>(events);
		Add<StandaloneInputModule>(events);

		// World
		GameObject cam = Obj("Main Camera");
		// The MainCamera tag is what Camera.main looks up.
		cam.tag = "MainCamera";
		Add<Camera>(cam, "orthographicSize", 5f);
		Add<EnableCameraDepthInForward>(cam);
		GameObject player = Obj("Player");
		cam.transform.SetParent(player.transform, false); // the camera follows the player
		player.layer = LayerMask.NameToLayer("Player");
		Add<BoxCollider2D>(player);
		// PlayerController.Awake leaves out NON_UNLOCKABLE and HIDDEN skins, so only Panda, Sloth,
		// Toucan, Tiger and Dragon can ever be unlockable. IAPManager also turns every name here
		// into a product id.
		Add<PlayerController>(player, "runSpeed", 10f, "skinInfo", new[] {
			new SkinInfo { name = "Monkey", rarity = RarityLevel.NON_UNLOCKABLE },
			new SkinInfo { name = "Panda", rarity = RarityLevel.COMMON }, new SkinInfo { name = "Sloth", rarity = RarityLevel.COMMON },
			new SkinInfo { name = "Toucan", rarity = RarityLevel.UNCOMMON }, new SkinInfo { name = "Tiger", rarity = RarityLevel.RARE },
			new SkinInfo { name = "Dragon", rarity = RarityLevel.EPIC }, new SkinInfo { name = "Ghost", rarity = RarityLevel.HIDDEN },
			new SkinInfo { name = "Avocado on Toast", rarity = RarityLevel.NON_UNLOCKABLE },
			new SkinInfo { name = "Croczilla and Royal Ape", rarity = RarityLevel.NON_UNLOCKABLE },
			new SkinInfo { name = "Coffee Cups", rarity = RarityLevel.NON_UNLOCKABLE } });
		// Coins sit at x = 5, 10 and 15 as triggers tagged "Coin". The player starts at x = 0 and
		// runs at 10 units a second, so it reaches the first coin after half a second.
		// PlayerController turns each coin off when it is collected and on again in ResetRound.
		for (int i = 1; i <= 3; i++)
		{
			GameObject coin = Obj("Coin" + i);
			coin.tag = "Coin";
			coin.transform.position = new Vector3(5 * i, 0, 0);
			Add<BoxCollider2D>(coin, "isTrigger", true);
		}
		GameObject snakeHolder = Obj("SnakeHolder");
		snakeHolder.transform.position = new Vector3(30, 0.8f, 0);
		Add<Animator>(snakeHolder);
		GameObject snake = Obj("Snake", snakeHolder);
		Add<BoxCollider2D>(snake, "isTrigger", true);
		Add<DirectionalAnimation>(snake);
		GameObject fish = Obj("Fish");
		fish.transform.position = new Vector3(80, 0, 0);
		// Waypoint1 stays at the fish's own position, and Waypoint2 is 4 units to its left.
		GameObject wp1 = Obj("Waypoint1", fish), wp2 = Obj("Waypoint2", fish);
		wp2.transform.localPosition = new Vector3(-4, 0, 0); // across the player's path
		Add<WaypointNav>(fish, "waypoints", new[] { wp1.transform, wp2.transform }, "moveSpeed", 1f, "rotationSpeed", 90f);
		GameObject backdrop = Obj("Backdrop");
		Add<MeshRenderer>(backdrop);
		backdrop.transform.localScale = new Vector3(10, 10, 1);
		// The tile takes the backdrop's 10 x 10 scale. The same tile object fills all three slots
		// of prefabs.
		GameObject tile = EngineHost.Prefab("BackdropTile");
		tile.transform.localScale = backdrop.transform.localScale;
		tile.AddComponent<MeshRenderer>();
		Add<BackDropTile>(backdrop, "prefabs", new[] { tile, tile, tile });
		Add<AutoRotate>(Obj("Sun"), "rotation", new Vector3(0, 0, 15));
		GameObject waterfall = Obj("Waterfall", cam); // travels with the camera that follows the player
		// The Spray ParticleSystem is created inside the argument list, so it exists before
		// EmissionByPosition is added.
		Add<EmissionByPosition>(waterfall, "distanceToEmissionRatio", 0.5f, "updateDelay", 1f, "particleEffects", new[] { Add<ParticleSystem>(Obj("Spray", waterfall)) });
		GameObject water = Obj("Water");
		water.layer = LayerMask.NameToLayer("Water");
		water.transform.localScale = new Vector3(20, 4, 1);
		Add<BoxCollider2D>(water, "isTrigger", true);
		GameObject deathPfx = Obj("DeathPFX");
		Add<ParticleSystem>(deathPfx);
		Add<DeathPFXPhysicsOverride>(deathPfx, "floatVelocity", new Vector3(0, 1, 0), "maxVelocityChange", 0.05f);
		GameObject flash = Obj("WhiteFlash");
		// Arguments are evaluated before the call, so the Animator is on the object before
		// WhiteFlash is added and given it as m_anim.
		Add<WhiteFlash>(flash, "m_anim", Add<Animator>(flash));
		GameObject debris = Obj("Debris");
		Add<DestroyAllChildren>(debris);
		Obj("Rock1", debris); Obj("Rock2", debris);
		Add<AndroidDisable>(Obj("iOSOnly"));

		// UI
		Canvas = Obj("Canvas");
		Add<Canvas>(Canvas);
		Add<CanvasScaler>(Canvas);

		GameObject mainMenu = Obj("MainMenu_UI", Canvas);
		Label(mainMenu, "Title", Application.productName);
		Add<VersionNumber>(Label(mainMenu, "Version").gameObject);
		Add<BaseCamp>(mainMenu, "scoreTextObject", Label(mainMenu, "BestScore"), "distanceTextObject", Label(mainMenu, "BestDistance"));
		// Both panels start hidden; TrophiesButton shows Trophies, and both trophies share the one
		// info panel.
		GameObject trophies = Obj("Trophies", mainMenu, false);
		GameObject trophyInfo = Obj("TrophyInfo", mainMenu, false);
		var info = Add<EmojiTrophyInfo>(trophyInfo, "header", Label(trophyInfo, "TrophyName"), "info", Label(trophyInfo, "TrophyText"));
		Add<EmojiTrophyPanel>(trophies, "trophies", new[] {
			Add<EmojiTrophy>(Btn(trophies, "Trophy_Happy", "Happy").gameObject, "infoPanel", info, "emojiName", "Happy", "unlockText", "Finish a round"),
			Add<EmojiTrophy>(Btn(trophies, "Trophy_Cool", "Cool").gameObject, "infoPanel", info, "emojiName", "Cool", "unlockText", "Score 6000") });
		Btn(mainMenu, "Play", "Play", () => { uiAudio.Select(); UIHandler.instance.GoToStartOfRound(); mainMenu.SetActive(false); });
		Btn(mainMenu, "TrophiesButton", "Trophies", () => trophies.SetActive(true));
		Btn(mainMenu, "Leaderboard", "Leaderboard", gameCenter.ShowLeaderBoard);
		Btn(mainMenu, "Mute", "Mute", audioAnim.MuteAudio);
		// With no CrossPromoPopUp instance, the null-conditional makes the click do nothing.
		Btn(mainMenu, "MoreGames", "More games", () => CrossPromoPopUp.instance?.ShowMultiPromoBanners());

		GameObject sor = Obj("SOR_UI", Canvas, false);
		Label(sor, "TapToPlay", "Tap to play");
		Btn(sor, "CharacterSelectButton", "Characters", () => { uiAudio.SelectCostume(); UIHandler.instance.OpenCharacterSelect(); });
		// This button starts hidden and goes to UIHandler as FPP_SOR_Button.
		Button fppButton = Btn(sor, "FPPButton", "Special offer", () => UIHandler.instance.PopupFPP(), false);
		Btn(sor, "RateMe", "Rate us", () => UIHandler.instance.RateMePopup());
		Button restore = Btn(sor, "Restore", "Restore purchases");
		// The listener can only be added after the button exists, because RestoreClick belongs to
		// a component added to the button's own object.
		restore.onClick.AddListener(Add<RestorePurchases>(restore.gameObject).RestoreClick);
		Btn(sor, "ShowInt", "Show interstitial", ads.ShowInt);
		Btn(sor, "TestSuite", "Ad test suite", ads.ShowHeyzap);
		GameObject fppTimer = Obj("FPPTimer", sor, false);
		Label(fppTimer, "FPPTimerText", "Offer ends soon");
		var startRound = Add<StartRoundUIController>(sor, "fppTimer", fppTimer);
		GameObject bottomBar = Obj("BottomBar", sor);
		Add<VerticalLayoutGroup>(bottomBar, "padding", new RectOffset(0, 0, 0, 10));
		// Both offsets are (left, right, top, bottom), so only the bottom changes: 10 for the
		// layout, 160 as bannerPadding.
		Add<BannerPositionModifier>(bottomBar, "positionType", BannerPositionModifier.PositionType.padding, "bannerPadding", new RectOffset(0, 0, 0, 160));

		// A hidden child of the start-of-round screen. Its ChallengeModeLevelSelect registers
		// itself in that class's static list, and ChallengeModeLevelSelect.DisableAll hides it.
		GameObject challenge = Obj("ChallengeMode", sor, false);
		Btn(sor, "ChallengeButton", "Challenges", () => { uiAudio.Tab(); challenge.SetActive(true); });
		Add<ChallengeModeLevelSelect>(challenge);
		// Each of the three level buttons gets its own FloorIsLava level prefab, a hidden Border
		// and Timer under it, and a Skip button wired to that level's SkipPrompt.
		for (int id = 1; id <= 3; id++)
		{
			Button level = AnimatedBtn(challenge, "Level" + id, "Level " + id);
			var enter = Add<EnterChallengeLevel>(level.gameObject, "levelPrefab", LevelPrefab(challengeTypes.FloorIsLava, id),
				"unlockedBorder", Obj("Border" + id, level.gameObject, false), "timer", Obj("Timer" + id, level.gameObject, false),
				"challengeType", challengeTypes.FloorIsLava);
			Btn(level.gameObject, "Skip" + id, "Skip", enter.SkipPrompt);
		}
		Add<UnlockTimer>(Label(challenge, "UnlockTimer").gameObject);
		Add<AndroidBack>(Btn(challenge, "ChallengeBack", "Back", () => challenge.SetActive(false)).gameObject);

		GameObject gameUI = Obj("Game_UI", Canvas, false);
		GameObject marker = Obj("HighScoreMarker", gameUI);
		Label(marker, "HighScoreText");
		Add<Distance>(gameUI, "scoreSlider", Add<Slider>(Obj("ScoreSlider", gameUI)), "minText", Label(gameUI, "MinDistance"),
			"maxText", Label(gameUI, "MaxDistance"), "highScoreMarker", marker.transform, "milstoneDistance", 5f); // a milestone fits the short course
		GameObject pause = Obj("PauseButton", gameUI);
		pause.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 20);
		Add<BannerPositionModifier>(pause, "positionType", BannerPositionModifier.PositionType.position, "bannerPosition", new Vector2(0, 180));
		GameObject emojiPrefab = EngineHost.Prefab("EmojiPopup");
		// The Animator and Image are added before EmojiPopup, because they are arguments to its
		// Add call.
		Add<EmojiPopup>(emojiPrefab, "animator", Add<Animator>(emojiPrefab, "clipEvents", new[] { ("FadeOut", "ReturnToStack", 0.5f) }), "idleTime", 2f, "emojiImage", Add<Image>(emojiPrefab));
		// EmojiHandler.ShowEmoji finds an emoji by name, so the button's "Happy" must match this
		// entry's name.
		var emojiHandler = Add<EmojiHandler>(Obj("Emojis", gameUI), "emojis", new[] { new Emoji { name = "Happy", emojiSprite = new Sprite { name = "Happy" } } },
			"emojiPopupPrefab", emojiPrefab);
		Btn(gameUI, "EmojiButton", "Emoji", () => emojiHandler.ShowEmoji("Happy"));

		GameObject eor = Obj("EOR_UI", Canvas, false);
		GameObject jackpotPanel = Obj("JackpotPanel", eor, false);
		Add<Animator>(jackpotPanel);
		// EndOfRound is only added further down, so EndOfRound.instance is read when the button is
		// clicked, not while it is built.
		Btn(jackpotPanel, "JackpotYes", "Spin!", () => EndOfRound.instance.Yes());
		Btn(jackpotPanel, "JackpotClose", "Close", () => jackpotPanel.SetActive(false));
		Button share = AnimatedBtn(eor, "Share", "Share");
		var shareScreen = Add<ShareScreenButton>(share.gameObject, "screenshotText", "I swung {0:0} metres!");
		share.onClick.AddListener(shareScreen.ShareScreenshot);
		GameObject freeCoins = Obj("FreeCoinShare", eor);
		Label(freeCoins, "FreeCoinText", "Share for free coins");
		GameObject adIcons = Obj("WatchAdIcons", eor);
		Add<EnableOnAvailableAd>(eor, "effectedObjects", new[] { adIcons });
		// The jackpot, unlock and spin buttons made inside this call reach EndOfRound.instance
		// through lambdas for the same reason as JackpotYes: the instance does not exist until
		// this Add has run.
		Add<EndOfRound>(eor,
			"jackPotSlider", Add<Slider>(Obj("JackpotSlider", eor)), "coinSlider", Add<Slider>(Obj("CoinSlider", eor)),
			"wheelSpinSlider", Add<Slider>(Obj("WheelSpinSlider", eor)), "txtWheelSpinTimer", Label(eor, "WheelSpinTimer"),
			"jackPotButton", AnimatedBtn(eor, "JackpotButton", "Jackpot", () => EndOfRound.instance.JackpotbuttonPress()),
			"jackPotPanel", jackpotPanel, "jackPotResultText", Label(jackpotPanel, "JackpotResult"),
			"addedCoinsResultText", Label(jackpotPanel, "AddedCoins"), "gameOverText", new[] { Label(eor, "GameOver", "Game over") },
			"multiplierObject", Obj("Multipliers", jackpotPanel), "scrollRectContents", Obj("ScrollContents", eor),
			"scroll", Add<ScrollRect>(Obj("Scroll", eor)),
			"unlockCharButton", AnimatedBtn(eor, "UnlockCharacter", "Unlock", () => EndOfRound.instance.UnlockRandomCharacter()),
			"spinWheelButton", AnimatedBtn(eor, "SpinWheelButton", "Spin 'N' Win", () => EndOfRound.instance.SpinWheelButtonPress()),
			"MultiplierTextContainers", new[] { Label(jackpotPanel, "MultiplierLeft"), Label(jackpotPanel, "MultiplierMiddle"), Label(jackpotPanel, "MultiplierRight") },
			"CollectedCoins", Label(jackpotPanel, "CollectedCoins"), "unlockCharCost", Label(eor, "UnlockCost"),
			"freeCoinShareContents", freeCoins, "shareButton", share,
			"rarityUnlocks", new[] { 0, 0, 3, 6 }, "unlockChance", new[] { 60, 85, 97, 101 });
		// In the EOR state, Die counts the round and moves to SOR. While
		// ChallengeModePrefab.quitting is set, it records the challenge level instead.
		Btn(eor, "Next", "Next", () => GameController.instance.Die());

		GameObject charSelect = Obj("CharacterSelect_UI", Canvas, false);
		Btn(charSelect, "CharacterBack", "Back", () => { uiAudio.Back(); UIHandler.instance.leaveCharacterSelect(); });
		Btn(charSelect, "CharacterFPP", "Special offer", () => UIHandler.instance.PopupFPP());

		GameObject fpp = Obj("FPP_UI", Canvas, false);
		// The purchase button gets an empty label, which Program.Texts leaves out.
		var fppUI = Add<FPPUI>(fpp, "purchaseButton", Btn(fpp, "BuyFPP", ""));
		Btn(fpp, "NoThanks", "No thanks", () => { fppUI.NoThanks(); fpp.SetActive(false); });
		GameObject rate = Obj("Rate_UI", Canvas, false);
		Btn(rate, "RateClose", "Later", () => rate.SetActive(false));
		GameObject adventSkip = Obj("AdventSkipUI", Canvas, false);
		Btn(adventSkip, "AdventSkipClose", "Close", () => adventSkip.SetActive(false));
		GameObject adventUnlock = Obj("AdventUnlockPopup", Canvas, false);

		GameObject wheel = Obj("SpinWheel", Canvas, false);
		var spinWheel = Add<SpinWheel>(wheel, "cooldownHours", 1f, "spinButton", Btn(wheel, "Spin", "Spin"));
		// Kept under EOR_UI rather than the canvas, so it shows only while the end-of-round screen
		// is active.
		GameObject triple = Obj("TripleCoinsPopup", eor, false); // part of the end-of-round screen
		Btn(triple, "TripleCoinsClose", "Okay", () => triple.SetActive(false));
		GameObject monkeyUI = Obj("MonkeyUI", Canvas);
		Add<MonkeyUIController>(monkeyUI, "startRoundUIController", startRound, "tripleCoinsPopup", triple, "spinWheel", spinWheel);
		// The reroll button is a hidden child of EOR_UI with no listener, while CharacterReroll
		// itself sits on MonkeyUI.
		Add<CharacterReroll>(monkeyUI, "rerollButton", Btn(eor, "Reroll", "Reroll", null, false).gameObject);

		GameObject popup = Obj("Popup", Canvas);
		GameObject popupPanel = Obj("PopupPanel", popup, false);
		Button no = Btn(popupPanel, "PopupNo", "No");
		// Only the popup's No button gets bypassPopup set.
		Add<AndroidBack>(no.gameObject, "bypassPopup", true);
		Add<UIPopup>(popup, "panel", popupPanel, "text", Label(popupPanel, "PopupText"), "yesButton", Btn(popupPanel, "PopupYes", "Yes"), "noButton", no);

		// Added last so that every screen object passed to it already exists; wheel and triple
		// also go in as the reward screens to initialise.
		Add<UIHandler>(Obj("UIHandler"), "Game_UI", gameUI, "SOR_UI", sor, "EOR_UI", eor, "CharacterSelect_UI", charSelect,
			"MainMenu_UI", mainMenu, "FPP_UI", fpp, "Rate_UI", rate, "FPP_SOR_Button", fppButton.gameObject,
			"reward_UIToInit", new[] { wheel, triple }, "AdventSkipUI", adventSkip, "AdventUnlockPopup", adventUnlock, "challengeMode", challenge);
	}
}
