/*
 * Checks the rules under the player's jobs by calling managers and utilities directly and stepping
 * the player loop one frame at a time. Covered are: parsing settings rows by key, fetching
 * worksheets from a local HTTP service, kept managers across scene loads, saving on pause, minimap
 * placement, righting a flipped car, the video ad fallback, level progression, and menus and
 * cursor. Most tests still open a Session for its save folder, captured output and error check.
 * GameObjects and Show read the scene listing from the show command while keeping it out of the
 * session's captured output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, with their branches and error paths.
public class RuleTests
{
	[Fact]
	public void SettingsRowsAreParsedByTheirKeysAndABrokenWorksheetLeavesTheOthers()
	{
		using (Session s = new Session())
		{
			LocalDataObject data = new LocalDataObject();
			// Each row sets the field named by its key from value1, converting "2" to an int. The
			// unknown key nope is reported and skipped, and the appName row after it is still
			// applied.
			GoogleSpreadsheetUtils.parseArrayDataToObject(data, "[{\"key\":\"gameUpdateLevel\",\"value1\":\"2\"},{\"key\":\"nope\",\"value1\":\"x\"},{\"key\":\"appName\",\"value1\":\"Game\"}]");
			Assert.Equal(2, data.gameUpdateLevel);
			Assert.Equal("Game", data.appName);
			Assert.Contains("no field nope", s.Output());

			GoogleSpreadsheetUtils.parseArrayDataToAdCodes(data, "[{\"key\":\"unityAds\",\"value1\":\"a\",\"value2\":\"b\"}]");
			Assert.Equal("b", data.unityAds.value2);
			// The price list is replaced by the rows, so one row leaves one entry, and Car0's
			// diamond price comes from value2.
			GoogleSpreadsheetUtils.parseArrayDataToItemPrices(ref data.localItemsSettings.carSkinsPrices, "[{\"key\":\"Car0\",\"value1\":\"5\",\"value2\":\"7\"}]");
			Assert.Equal(7, data.localItemsSettings.carSkinsPrices.Single().priceDiamonds);
			GoogleSpreadsheetUtils.parseArrayDataToList(ref data.crossPromotion.thumbs, "[{\"name\":\"A\",\"link\":{\"googlePlay\":\"g\"}}]");
			Assert.Equal("g", data.crossPromotion.thumbs[0].link.googlePlay);
			// Rows become a dictionary by key, and each inner dictionary is keyed by the language
			// columns.
			GoogleSpreadsheetUtils.parseArrayDataToDictionary(data.localizationStrings, "[{\"key\":\"play\",\"EN\":\"Play\",\"DE\":\"Spielen\"}]");
			Assert.Equal("Spielen", data.localizationStrings["play"]["DE"]);

			// Sheet 0 is made unreadable and sheet 2 gets a diamondPacks value that cannot be
			// parsed. A new manager is given these strings and starts on the next frame.
			List<string> sheets = LocalDataManager.Instance.localDataStrings;
			sheets[0] = "not json";
			sheets[2] = "[{\"key\":\"diamondPacks\",\"value1\":\"x\"}]";
			PlayerLoop.Reset();
			LocalDataManager manager = new GameObject("LocalDataManager").AddComponent<LocalDataManager>();
			manager.localDataStrings = sheets;
			PlayerLoop.Frame();
			string output = s.Output();
			// Both failures are reported, yet values from the other sheets still load, such as the
			// ads id and one price per car.
			Assert.Contains("Data error: GeneralSettings", output);
			Assert.Contains("Data error: could not parse", output);
			Assert.Equal("1000001", manager.localData.getUnityAdsId);
			Assert.Equal(Scenes.cars, manager.localData.localItemsSettings.carSkinsPrices.Length);
		}
	}

	[Fact]
	public void SettingsAreFetchedAnewFromTheServiceAndAFailedFetchKeepsWhatTheGameHad()
	{
		string folder = Path.Combine(Path.GetTempPath(), "sheets-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		foreach (string sheet in Scenes.worksheets)
			File.Copy(Path.Combine(AppContext.BaseDirectory, "settings", sheet + ".json"), Path.Combine(folder, sheet + ".json"));
		// The served StoreSettings sheet sets the video reward to 30 and holds a single diamond
		// pack, so a successful fetch can be told apart from the bundled 25.
		File.WriteAllText(Path.Combine(folder, "StoreSettings.json"), "[{\"key\":\"videoAdsRewardDiamonds\",\"value1\":\"30\"},{\"key\":\"diamondPacks\",\"value1\":\"0\",\"value2\":\"10\"}]");
		// A listener on port 0 gets a free port from the system; it is stopped at once so the
		// service can bind the URL built from that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		// The service accepts two spreadsheet ids, each with its own password.
		HttpListener service = SpreadsheetService.Start(url, folder, new Dictionary<string, string> { { "racing-game-settings", "racing-game-password" }, { "YOUR_SPREADSHEET_ID", "YOUR_SPREADSHEET_PASSWORD" } });
		try
		{
			using (Session s = new Session())
			{
				LocalDataManager manager = LocalDataManager.Instance;
				int applied = 0;
				manager.mUpdate(() => applied++);
				PlayerLoop.Frame();
				// With no service URL set, the fetch is refused and the bundled reward of 25
				// stays.
				Assert.Contains("SPREADSHEET_SERVICE_URL is not set", s.Output());
				Assert.Equal(25, manager.localData.storeSettings.videoAdsRewardDiamonds);

				Environment.SetEnvironmentVariable("SPREADSHEET_SERVICE_URL", url);
				manager.mUpdate(() => applied++);
				PlayerLoop.Frame();
				// Once the URL is set, one frame completes the fetch: the sixth stored sheet
				// matches the served Localization file, and the store values come from the served
				// sheet.
				Assert.Equal(2, applied);
				Assert.Equal(File.ReadAllText(Path.Combine(folder, "Localization.json")), manager.localDataStrings[5]);
				Assert.Equal(30, manager.localData.storeSettings.videoAdsRewardDiamonds);
				Assert.Single(manager.localData.storeSettings.diamondPacks);
				Assert.Equal(Scenes.cars, manager.localData.localItemsSettings.carSkinsPrices.Length);

				manager.customSpreadsheetPass = "wrong";
				manager.mUpdate(() => applied++);
				PlayerLoop.Frame();
				Assert.Contains("Error: GeneralSettings: 403", s.Output());
				Assert.Equal(30, manager.localData.storeSettings.videoAdsRewardDiamonds);
				// A wrong password gets 403 and keeps the reward of 30. applied going from 2 to 3
				// shows the callback also runs for this failed fetch.
				Assert.Equal(3, applied);

				string status = null;
				GoogleSpreadsheetUtils.getDataFromSpreadsheet(manager, 9, "Nope", "YOUR_SPREADSHEET_ID", "YOUR_SPREADSHEET_PASSWORD", r => status = r.status);
				PlayerLoop.Frame();
				// A worksheet the service does not have answers 404, and the result's status
				// starts with the error text.
				Assert.StartsWith("Error: Nope: 404", status);

				// A start that fetches its settings counts ads and lists products once they are in.
				PlayerLoop.Reset();
				Scenes.Register();
				Application.LoadLevel("GameScene");
				// Clearing the sheet strings makes the new start fetch its settings rather than
				// use stored ones.
				LocalDataManager.Instance.localDataStrings.Clear();
				PlayerLoop.Frame();
				Assert.Equal(2, GlobalAdManager.Instance.adIndexMax[1]);
				Assert.Single(UltimateMobileSettings.Instance.InAppProducts);
			}
		}
		finally
		{
			// Cleared in finally, so later sessions never see this service URL, even when an
			// assertion above fails.
			Environment.SetEnvironmentVariable("SPREADSHEET_SERVICE_URL", null);
			service.Close();
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void KeptManagersSurviveASceneLoadOnceAndTheProgressIsSavedOnPause()
	{
		using (Session s = new Session())
		{
			LocalDataManager manager = LocalDataManager.Instance;
			DataManager data = DataManager.Instance;
			Session.Saved.diamonds = 70;
			Application.LoadLevel("GameScene");
			// Loading GameScene must keep the existing managers rather than replace them, and the
			// listing holds one object of each.
			Assert.Same(manager, LocalDataManager.Instance);
			Assert.Same(data, DataManager.Instance);
			Assert.Equal(1, GameObjects("LocalDataManager"));
			Assert.Equal(1, GameObjects("TransitionManager"));

			PlayerLoop.Broadcast("OnApplicationPause", false);
			// Resuming does not save. Pausing does, so the restart reads back 70 diamonds.
			Assert.False(File.Exists(Path.Combine(s.dataPath, "progress.json")));
			PlayerLoop.Broadcast("OnApplicationPause", true);
			s.Start();
			Assert.Equal(70, Session.Saved.diamonds);
		}
	}

	/// <summary>
	/// Counts only lines of the show listing that equal the name exactly.
	/// </summary>
	static int GameObjects(string name)
	{
		int count = 0;
		foreach (string line in Show())
			if (line == name) count++;
		return count;
	}

	/// <summary>
	/// Sends Console.Out to a writer of its own for the show command and then restores the
	/// session's capture, so the listing never reaches Session.Output. Splitting on \n and trimming
	/// \r gives the same lines for either line ending.
	/// </summary>
	static string[] Show()
	{
		StringWriter writer = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(writer);
		PlayerLoop.Execute("show");
		Console.SetOut(console);
		return writer.ToString().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
	}

	/// <summary>
	/// The same path as picking pack 0, level 0, and it also closes the tutorial, so the race is
	/// running on return.
	/// </summary>
	static void Race(Session s) => s.Run("click UserInterface/Titlescreen/Play", "wait 1", "click UserInterface/Titlescreen/LevelSelect/Packs/Pack0", "wait 1",
		"click UserInterface/Titlescreen/LevelSelect/Levels/Level0", "click UserInterface/Garage/Menu/Play", "click UserInterface/Game/Tutorial/Close");

	[Fact]
	public void MinimapPlacesOpponentsAroundThePlayerAndKeepsThemOnTheMap()
	{
		using (Session s = new Session())
		{
			Race(s);
			// With auto acceleration off the car stays where it is put, and the next frame redraws
			// the minimap with the player at the origin.
			Session.Saved.autoAcceleration = false;
			PlayerLoop.Frame();
			RacingGameKit.Race_Manager.Instance.PlayerCarObject.transform.position = Vector3.zero;
			PlayerLoop.Frame();
			Transform map = Session.Find("GameContainer/MapCanvas/Minimap").transform;
			// Opponent blips in child order, reduced to their local positions.
			Vector3[] blips = Enumerable.Range(0, map.childCount).Select(map.GetChild).Where(t => t.GetComponent<Blip>() is Blip b && b.isOpponent).Select(t => t.localPosition).ToArray();
			Assert.Equal(new Vector2(30, -50), (Vector2)blips[0]);
			Assert.Equal(new Vector2(90, -100), (Vector2)blips[2]);
			Assert.NotNull(Session.Find("GameContainer/MapCanvas/Minimap/Track0Map"));
			// Only the current track's map is shown.
			Assert.Null(Session.Find("GameContainer/MapCanvas/Minimap/Track1Map"));

			RacingGameKit.Race_Manager.Instance.PlayerCarObject = null;
			PlayerLoop.Frame();
			Assert.Contains("Player not initialised", s.Output());
			// Without a player the minimap logs a message, and the empty error list shows that no
			// frame threw.
			Assert.Empty(PlayerLoop.errors);
		}
	}

	[Fact]
	public void AnUpsideDownCarIsRightedAfterItsWaitAndItsShadowKeepsOnlyTheYaw()
	{
		using (Session s = new Session())
		{
			Race(s);
			Session.Saved.autoAcceleration = false;
			Transform car = RacingGameKit.Race_Manager.Instance.PlayerCarObject.transform;
			// Upside down with a yaw of 90 degrees.
			car.rotation = Quaternion.Euler(0, 90, 180);
			Vector3 start = car.position;
			s.Run("wait 2");
			Assert.True(car.up.y < 0);
			Assert.Equal(90, car.Find("Shadow").eulerAngles.y, 2);
			// The shadow follows the car's yaw only; its up vector has no sideways part even
			// though the car is rolled.
			Assert.Equal(0, car.Find("Shadow").up.x, 3);
			s.Run("wait 1.5");
			// Two seconds are not enough, but by 3.5 seconds the car is upright, 1 unit above
			// where it was, and still faces yaw 90, which turns forward (0, 0, 1) into (1, 0, 0).
			Assert.True(car.up.y > 0.99f);
			Assert.Equal(start.y + 1, car.position.y, 3);
			Assert.Equal(1, car.forward.x, 3);
		}
	}

	[Fact]
	public void ARewardedVideoFallsBackToChartboostWhileUnityAdsIsNotReadyAndMutesTheGameAsItShows()
	{
		using (Session s = new Session())
		{
			bool rewarded = false;
			GlobalAdManager.Instance.showVideoAds(() => rewarded = true, GlobalAdManager.VideoAdsPlacement.getCoin);
			// Unity Ads is not ready yet, so the Chartboost video is shown instead.
			Assert.Contains("### Show ChartboostCustomManager", s.Output());
			PlayerLoop.Frame();
			Assert.True(SoundManager.Instance.isPaused);
			Assert.False(rewarded);
			// The reward comes only after the video's full AdSeconds, and the sound stays paused
			// until the frame after.
			PlayerLoop.Frames(ChartboostSDK.Chartboost.AdSeconds);
			Assert.True(rewarded);
			PlayerLoop.Frame();
			Assert.False(SoundManager.Instance.isPaused);

			// A video closed early or not loaded gives no reward, then or with a later video.
			int closed = 0, failed = 0, watched = 0;
			ChartboostCustomManager.Instance.showVideo(() => closed++);
			// The back key closes the first video early, and no rewarded video is left cached, so
			// the second call fails at once; only the third, watched to the end, pays.
			Assert.True(ChartboostCustomManager.Instance.onBackPressed());
			Assert.False(ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default));
			ChartboostCustomManager.Instance.showVideo(() => failed++);
			PlayerLoop.Frame();
			ChartboostCustomManager.Instance.showVideo(() => watched++);
			PlayerLoop.Frames(ChartboostSDK.Chartboost.AdSeconds + 1);
			Assert.Equal(new[] { 0, 0, 1 }, new[] { closed, failed, watched });

			GlobalAdManager.Instance.showVideoAds(() => { }, GlobalAdManager.VideoAdsPlacement.getCoin);
			// By now Unity Ads is ready, so it is used first.
			Assert.Contains("### Show UnityAdsManager", s.Output());
		}
	}

	[Fact]
	public void LevelsAdvanceAcrossPacksAndOnlyOpenUnlockedLevelsCountStars()
	{
		using (Session s = new Session())
		{
			DataManager data = DataManager.Instance;
			Assert.Equal(2, data.maxPacks);
			Assert.True(data.isLevelActive(0, 0));
			Assert.False(data.isLevelActive(0, 1));

			// Flat index = pack × 4 + level. From (0, 3) the next level is (1, 0); from (1, 3) in
			// the last pack it stays put and isLastLevel is true.
			data.currentPack = 0;
			data.currentLevel = 3;
			data.setNextLevel();
			Assert.Equal((1, 0), (data.currentPack, data.currentLevel));
			data.currentLevel = 3;
			data.setNextLevel();
			Assert.Equal((1, 3), (data.currentPack, data.currentLevel));
			Assert.True(data.isLastLevel);

			Session.Saved.starsLevels[2] = 3;
			Session.Saved.starsLevels[5] = 2;
			Session.Saved.starsLevels[9] = 1;
			Session.Saved.unlockLevels[5] = Session.Saved.unlockLevels[9] = true;
			// Index 2 is (0, 2), which is not unlocked; index 9 is (2, 1), past the two packs.
			// Only index 5, (1, 1), counts, giving 2.
			Assert.Equal(2, data.totalStars);
			data.unlockLevel(0, 2);
			// Unlocking a level resets its stars.
			Assert.Equal(0, Session.Saved.starsLevels[2]);
			data.setLastLevel();
			// The last level lands on (1, 1), flat index 5, not on index 9, which lies past the
			// two packs.
			Assert.Equal((1, 1), (data.currentPack, data.currentLevel));
		}
	}

	[Fact]
	public void MenusStillAnimateWhileTheRaceIsPausedAndTheCursorFollowsThePointerOnDesktop()
	{
		using (Session s = new Session())
		{
			Race(s);
			s.Run("click UserInterface/Game/Hud/Pause", "click UserInterface/Game/Pause/Levels");
			// The race stays paused at time scale 0, yet the level select still finishes its
			// change after a second.
			Assert.Equal(0, Time.timeScale);
			s.Run("click UserInterface/Titlescreen/LevelSelect/Packs/Pack0", "wait 1");
			Assert.NotNull(Session.Find("UserInterface/Titlescreen/LevelSelect/Levels/Level0"));
			Assert.Null(Session.Find("UserInterface/Titlescreen/LevelSelect/Packs"));
		}
		// The cursor only follows the pointer on desktop, so this second session runs as a Windows
		// player.
		Environment.SetEnvironmentVariable("UNITY_PLATFORM", "WindowsPlayer");
		try
		{
			using (Session s = new Session())
			{
				Assert.Contains("Cursor: PointerCursor", s.Output());
				// The point command sets the object under the pointer: the button shows the hover
				// cursor, and the bare title screen shows the pointer cursor again.
				s.Run("point UserInterface/Titlescreen/Play");
				Assert.Contains("Cursor: HoverCursor", s.Output());
				s.Run("point UserInterface/Titlescreen");
				Assert.Contains("Cursor: PointerCursor", s.Output());
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
		}
	}
}
