/*
 * Drives the game from its title screen the way a player would, sending typed commands (click,
 * wait, press, release, tilt, finish, answer, key, notify) through a Session. The tests then check
 * the objects found by path, the saved progress, the global time scale and the printed output.
 * Each test opens its own Session in a using block, so the game starts fresh in its own save
 * folder and any recorded error fails the test on disposal. Session.Output clears what it returns,
 * so each check on the output sees only text printed since the previous call.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job, played through typed commands as a player would.
public class JobTests
{
	const string LevelSelectPath = "UserInterface/Titlescreen/LevelSelect";

	/// <summary>
	/// Pack and level are zero-based and are appended to child names: pack 0, level 0 clicks
	/// ".../Packs/Pack0" and then ".../Levels/Level0". The one-second waits come after the clicks
	/// that change panels. The race is left at its start with the tutorial still open, so callers
	/// close it themselves.
	/// </summary>
	static void StartLevel(Session s, int pack, int level) => s.Run("click UserInterface/Titlescreen/Play", "wait 1",
		"click " + LevelSelectPath + "/Packs/Pack" + pack, "wait 1", "click " + LevelSelectPath + "/Levels/Level" + level, "click UserInterface/Garage/Menu/Play");

	[Fact]
	public void StartShowsTheTitleScreenWithEveryManagerSeeingTheSettings()
	{
		using (Session s = new Session())
		{
			// One car skin price per car and showInterstitialAfterRestart of 2 show that the
			// settings sheets were read before the title screen appeared; the interstitial test
			// below depends on the 2.
			Assert.NotNull(Session.Find("UserInterface/Titlescreen/Play"));
			Assert.Equal(4, LocalDataManager.Instance.localData.storeSettings.diamondPacks.Length);
			Assert.Equal(Scenes.cars, LocalDataManager.Instance.localData.localItemsSettings.carSkinsPrices.Length);
			Assert.Equal(2, LocalDataManager.Instance.localData.showInterstitialAfterRestart);
			Assert.Contains("Chartboost: didCacheInterstitial", s.Output());

			// Starting again from the animation preloader must load GameScene and still end on the
			// title screen.
			s.Start("AnimationPreloader");
			Assert.Contains("Loading scene GameScene", s.Output());
			Assert.NotNull(Session.Find("UserInterface/Titlescreen/Play"));
		}
	}

	[Fact]
	public void LevelSelectShowsFourPacksWithTheClosedOnesLockedAndEachPacksOwnLevels()
	{
		using (Session s = new Session())
		{
			s.Run("click UserInterface/Titlescreen/Play", "wait 1");
			// A pack counts as locked when it has a Locked child, giving one flag for each of the
			// four packs.
			bool[] locked = Enumerable.Range(0, 4).Select(i => Session.Find(LevelSelectPath + "/Packs/Pack" + i + "/Locked") != null).ToArray();
			Assert.Equal(new[] { false, false, true, true }, locked);

			// Clicking a locked pack must not open its level list.
			s.Run("click " + LevelSelectPath + "/Packs/Pack2", "wait 1");
			Assert.Null(Session.Find(LevelSelectPath + "/Levels"));

			s.Run("click " + LevelSelectPath + "/Packs/Pack1", "wait 1");
			Assert.Equal("Reverse", Session.Find(LevelSelectPath + "/Levels/Level0/Direction").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal("3", Session.Find(LevelSelectPath + "/Levels/Level2/Laps").GetComponent<UnityEngine.UI.Text>().text);
			Assert.NotNull(Session.Find(LevelSelectPath + "/Levels/Level1/Locked"));

			// A locked level opens after a video ad.
			s.Run("click " + LevelSelectPath + "/Levels/Level1");
			// Progress arrays are flat, with four levels per pack, so pack 1, level 1 is 1 × 4 + 1
			// = 5.
			Assert.True(Session.Saved.unlockLevels[5]);
			Assert.NotNull(Session.Find(LevelSelectPath + "/Levels/Level1/Free"));
		}
	}

	[Fact]
	public void FinishingARaceRecordsTheBestStarsAndOpensTheNextLevel()
	{
		using (Session s = new Session())
		{
			StartLevel(s, 0, 0);
			s.Run("wait 0.1");
			Assert.NotNull(Session.Find("UserInterface/Game/Tutorial"));
			// The open tutorial stops the race with a time scale of 0, and closing it restores 1.
			Assert.Equal(0, Time.timeScale);
			s.Run("click UserInterface/Game/Tutorial/Close");
			Assert.Equal(1, Time.timeScale);
			// Pack 0, level 0 must race on the forward waypoints of Track0.
			Assert.Same(Session.Find("GameContainer/Track0/Forward/Waypoints"), RacingGameKit.Race_Manager.Instance.Waypoints);

			// A place that is not a number is rejected with a message and does not end the race.
			s.Run("finish abc");
			Assert.Contains("Unknown place abc", s.Output());
			Assert.Null(Session.Find("UserInterface/Game/Win"));
			s.Run("finish 1");
			Assert.NotNull(Session.Find("UserInterface/Game/Win"));
			Assert.Equal(GameHud.GameState.End, GameHud.Instance.currentState);
			// First place ends the race in slow motion at 0.15 and saves 3 stars for flat index 0.
			Assert.Equal(0.15f, Time.timeScale, 3);
			Assert.Equal(3, Session.Saved.starsLevels[0]);

			s.Run("click UserInterface/Game/Win/Continue");
			Assert.NotNull(Session.Find("UserInterface/Garage/Menu/Play"));
			// Continue moves the current level on to 1 and returns to the garage.
			Assert.Equal(1, DataManager.Instance.currentLevelNormal);
			s.Run("click UserInterface/Garage/Menu/Back", "wait 1", "click " + LevelSelectPath + "/Packs/Pack0", "wait 1");
			// Counts which of the three Star children under level 0 have an On child lit.
			Assert.Equal(3, Enumerable.Range(0, 3).Count(i => Session.Find(LevelSelectPath + "/Levels/Level0/Stars/Star" + i + "/On") != null));
			Assert.NotNull(Session.Find(LevelSelectPath + "/Levels/Level1/Free"));

			// A third place after a three-star run must leave the saved 3, so only a better result
			// replaces the stars.
			s.Run("click " + LevelSelectPath + "/Levels/Level0", "click UserInterface/Garage/Menu/Play", "finish 3");
			Assert.Equal(3, Session.Saved.starsLevels[0]);
			// Leaving for the level list ends the race, so a later finish has nothing to act on.
			s.Run("click UserInterface/Game/Win/Levels", "finish 1");
			Assert.Contains("no race is running", s.Output());
		}
	}

	[Fact]
	public void OnScreenControlsAndTiltSteerTheCar()
	{
		using (Session s = new Session())
		{
			StartLevel(s, 0, 0);
			s.Run("click UserInterface/Game/Tutorial/Close", "press UserInterface/Game/Hud/Controls/Left", "wait 0.1");
			Assert.Equal(-1, MobileUIController.Instance.uiSteering);
			// While Left is held, steering is -1 and throttle stays on.
			Assert.Contains("Race: steering -1, throttle True", s.Output());
			s.Run("press UserInterface/Game/Hud/Controls/BrakeMiddle");
			// The middle brake turns throttle off, and releasing both controls returns steering to
			// 0 and throttle to on.
			Assert.True(MobileUIController.Instance.uiBrakes);
			Assert.False(MobileUIController.Instance.uiThrottle);
			s.Run("release UserInterface/Game/Hud/Controls/Left", "release UserInterface/Game/Hud/Controls/BrakeMiddle");
			Assert.Equal(0, MobileUIController.Instance.uiSteering);
			Assert.True(MobileUIController.Instance.uiThrottle);

			// Tilt steering with pedals: only the middle brake shows.
			Session.Saved.controlType = false;
			// The control type is read when the race starts, so a restart follows the change. Tilt
			// -0.4 is expected to give steering -0.8, twice the tilt.
			s.Run("click UserInterface/Game/Hud/Pause", "click UserInterface/Game/Pause/Restart", "click UserInterface/Game/Tutorial/Close", "tilt -0.4");
			Assert.Equal(-0.8f, MobileUIController.Instance.uiSteering, 3);
			Assert.Null(Session.Find("UserInterface/Game/Hud/Controls/Left"));
			Assert.NotNull(Session.Find("UserInterface/Game/Hud/Controls/BrakeMiddle"));
		}
	}

	[Fact]
	public void ABoughtCarStaysBoughtAfterARestartAndEachRaceMakesTheChosenCar()
	{
		using (Session s = new Session())
		{
			// The second click comes after a five-second wait, and together the two clicks leave
			// 50 diamonds, exactly the price of the next car bought below.
			s.Run("click UserInterface/Titlescreen/Store", "click UserInterface/Store/Buttons/DiamondButton0", "wait 5", "click UserInterface/Store/Buttons/DiamondButton0");
			Assert.Equal(50, Session.Saved.diamonds);
			s.Run("click UserInterface/Store/Close", "click UserInterface/Titlescreen/Garage");
			Assert.True(Garage.Instance.camera.target.gameObject.activeSelf);
			s.Run("click UserInterface/Garage/Menu/Right");
			// An unowned car shows Buy with its price in place of Play.
			Assert.Null(Session.Find("UserInterface/Garage/Menu/Play"));
			Assert.Equal("Buy for 50", Session.Find("UserInterface/Garage/Menu/Buy/Label").GetComponent<UnityEngine.UI.Text>().text);
			s.Run("click UserInterface/Garage/Menu/Buy");
			// Buying spends the whole 50, leaving 0, and reveals Play.
			Assert.Equal(0, Session.Saved.diamonds);
			Assert.NotNull(Session.Find("UserInterface/Garage/Menu/Play"));

			// Too few diamonds for the next car opens the store.
			s.Run("click UserInterface/Garage/Menu/Right", "click UserInterface/Garage/Menu/Buy");
			Assert.NotNull(Session.Find("UserInterface/Store"));
			s.Run("pause");
			// The pause command saves progress into this session's own data folder.
			Assert.True(File.Exists(Path.Combine(s.dataPath, "progress.json")));

			// Restarting keeps the same data folder, so the bought car must come back from the
			// saved file.
			s.Start();
			s.Run("click UserInterface/Titlescreen/Garage", "click UserInterface/Garage/Menu/Right");
			Assert.NotNull(Session.Find("UserInterface/Garage/Menu/Play"));

			// Each race makes the chosen car anew at the start.
			s.Run("click UserInterface/Garage/Menu/Play", "click UserInterface/Game/Tutorial/Close");
			Assert.NotNull(Session.Find("GameContainer/PlayerCar/Skins/Skin1"));
			// Only the chosen car's skin exists on the race car.
			Assert.Null(Session.Find("GameContainer/PlayerCar/Skins/Skin0"));
			s.Run("click UserInterface/Game/Hud/Pause", "click UserInterface/Game/Pause/Garage", "click UserInterface/Garage/Menu/Left",
				"click UserInterface/Garage/Menu/Play", "click UserInterface/Game/Tutorial/Close", "wait 1");
			Assert.NotNull(Session.Find("GameContainer/PlayerCar/Skins/Skin0"));
			Assert.Null(Session.Find("GameContainer/PlayerCar/Skins/Skin1"));
			Vector3 start = Session.Find("GameContainer/Track0/Forward/Start").transform.position;
			// After a second of driving the car is more than 10 units from the start, and a
			// restart must put it back within 1 unit.
			Assert.True((start - RacingGameKit.Race_Manager.Instance.PlayerCarObject.transform.position).magnitude > 10);
			s.Run("click UserInterface/Game/Hud/Pause", "click UserInterface/Game/Pause/Restart");
			Assert.True((start - RacingGameKit.Race_Manager.Instance.PlayerCarObject.transform.position).magnitude < 1);
			Transform world = Session.Find("GameContainer").transform;
			// Exactly one PlayerCar after the restart, so the old car is not left beside the new
			// one.
			Assert.Single(Enumerable.Range(0, world.childCount), i => world.GetChild(i).name == "PlayerCar");
		}
	}

	[Fact]
	public void TheBackKeyAsksBeforeClosingTheApp()
	{
		using (Session s = new Session())
		{
			s.Run("key Escape", "answer NO");
			// Answering NO shows the dialog but must not quit.
			Assert.Contains("Close App", s.Output());
			Assert.DoesNotContain("Application.Quit", s.Output());

			s.Run("key Escape", "answer YES");
			Assert.Contains("Application.Quit", s.Output());
			// Quitting also saves progress.
			Assert.True(File.Exists(Path.Combine(s.dataPath, "progress.json")));
		}
	}

	[Fact]
	public void AStorePurchaseIsUnpaidUnlessTheStoreAcceptsIt()
	{
		using (Session s = new Session())
		{
			s.Run("click UserInterface/Titlescreen/Store");
			// Button 1's price text reads "0.99 $".
			Assert.Equal("0.99 $", Session.Find("UserInterface/Store/Buttons/DiamondButton1/Price").GetComponent<UnityEngine.UI.Text>().text);
			s.Run("click UserInterface/Store/Buttons/DiamondButton1", "answer OK");
			// With no accepted purchase, the store reports a failure and nothing is granted, so
			// ads stay on.
			Assert.Contains("The purchase did not go through", s.Output());
			Assert.Equal(0, Session.Saved.diamonds);
			Assert.True(Session.Saved.isShowingAds);

			// Only the next purchase is accepted, at the given price and currency.
			UM_InAppPurchaseManager.AcceptNextPurchaseForTest("4.99", "USD");
			s.Run("click UserInterface/Store/Buttons/DiamondButton2");
			Assert.Contains("Your diamonds have been added", s.Output());
			// Pack 2 grants 550 diamonds, turns ads off, marks the analytics user type and removes
			// the RemoveAds button.
			Assert.Equal(550, Session.Saved.diamonds);
			Assert.False(Session.Saved.isShowingAds);
			Assert.True(Session.Saved.analyticsUserType);
			Assert.Null(Session.Find("UserInterface/Store/RemoveAds"));
		}
	}

	[Fact]
	public void AnInterstitialShowsAfterTheSetNumberOfContinuesPausesTheRaceAndClosesByBackKeyOrTime()
	{
		using (Session s = new Session())
		{
			// One restart: close the tutorial, pause, restart. With showInterstitialAfterRestart
			// at 2, the first restart shows no ad and the second does.
			string[] restart = { "click UserInterface/Game/Tutorial/Close", "click UserInterface/Game/Hud/Pause", "click UserInterface/Game/Pause/Restart" };
			StartLevel(s, 0, 0);
			s.Run(restart);
			Assert.DoesNotContain("showing interstitial", s.Output());
			s.Run(restart);
			// The show command prints what is on screen, here the ad over the game; the music is
			// at 0 and time stopped while it shows.
			s.Run("show");
			string shown = s.Output();
			Assert.Contains("showing interstitial", shown);
			Assert.Contains("Audio: Music volume 0", shown);
			Assert.Contains("Time scale 0", shown);
			Assert.Contains("On screen over the game: Chartboost interstitial", shown);

			// The back key closes the ad, not the app, and the music comes back.
			s.Run("key Escape");
			shown = s.Output();
			Assert.DoesNotContain("Close App", shown);
			Assert.Contains("Audio: Music volume 1", shown);

			// An ad left alone closes by itself, and the race goes on.
			s.Run(restart);
			s.Run(restart);
			s.Run("click UserInterface/Game/Tutorial/Close", "wait 4");
			Assert.Equal(0, Time.timeScale);
			s.Run("wait 1");
			Assert.Contains("interstitial closed", s.Output());
			Assert.Equal(1, Time.timeScale);

			// Drops the text printed so far, so the last check sees only the two restarts made
			// with ads off.
			s.Output();
			Session.Saved.isShowingAds = false;
			s.Run(restart);
			s.Run(restart);
			Assert.DoesNotContain("showing interstitial", s.Output());
		}
	}

	[Fact]
	public void TheRatePromptComesAfterTheSetTransitionsUntilThePlayerRates()
	{
		using (Session s = new Session())
		{
			for (int i = 0; i < 3; i++)
				s.Run("click UserInterface/Titlescreen/Garage", "click UserInterface/Garage/Menu/Back");
			// Three title-to-garage round trips bring the rate prompt.
			Assert.Contains("Like this game?", s.Output());
			s.Run("answer RATED");
			Assert.Contains("Application.OpenURL: market://details?id=com.examplestudio.racinggame", s.Output());
			Assert.True(Session.Saved.hasRatedApp);
			// Once the player has rated, four more round trips must not bring it back; the Output
			// call above already cleared the earlier prompt.
			for (int i = 0; i < 4; i++)
				s.Run("click UserInterface/Titlescreen/Garage", "click UserInterface/Garage/Menu/Back");
			Assert.DoesNotContain("Like this game?", s.Output());
		}
	}

	[Fact]
	public void TitleScreenButtonsReachSoundSocialAndMoreGames()
	{
		using (Session s = new Session())
		{
			s.Run("click UserInterface/Titlescreen/Music");
			// The Music toggle sets the saved music volume to 0 and the audio output follows.
			Assert.Equal(0, Session.Saved.musicVolume);
			Assert.Contains("Audio: Music volume 0", s.Output());
			s.Run("click UserInterface/Titlescreen/Sound");
			Assert.Equal(0, Session.Saved.soundVolume);
			s.Run("pause");

			// After a restart the toggles show the saved state, so one click turns the music back on.
			s.Start();
			// The toggle starts from the saved state. The stub Toggle only fires when its value
			// changes, so one click turns the music back on.
			Assert.False(Session.Find("UserInterface/Titlescreen/Sound").GetComponent<UnityEngine.UI.Toggle>().isOn);
			s.Run("click UserInterface/Titlescreen/Music");
			Assert.Equal(1, Session.Saved.musicVolume);

			s.Run("click UserInterface/Titlescreen/Like", "answer YES");
			Assert.Contains("Application.OpenURL: fb://page/", s.Output());
			// Answering YES opens the page and records the Facebook login.
			Assert.True(Session.Saved.hasLoginOnFacebook);

			s.Run("click UserInterface/Titlescreen/Share", "click UserInterface/Titlescreen/MoreGames", "notify Race again today!");
			// Share, more games and the notification are checked together in one captured output.
			string output = s.Output();
			Assert.Contains("Twitter share: Play this awesome game: Racing Game", output);
			Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/developer", output);
			Assert.Contains("Analytics event: NotificationMessage / ClickNotification / Race again today!", output);
		}
	}
}
