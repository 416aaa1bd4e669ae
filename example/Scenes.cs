// The two scenes as the scene files hold them: their objects, components and inspector values.
// Art is blank placeholders. Tests build the same scenes through this class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ChartboostSDK;
using EVP;
using RacingGameKit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes in code rather than from scene files: Register pairs names with builder
/// methods, and every object comes from the Make helpers, which parent, activate and add components
/// in one step.
/// </summary>
public static class Scenes
{
	// The worksheets in the order LocalDataManager asks for them.
	public static readonly string[] worksheets = { "GeneralSettings", "AdCodes", "StoreSettings", "LocalPrices", "CrossPromotion", "Localization" };
	/// <summary>
	/// Sets how many garage cars and player car skins are built; the two arrays line up by index.
	/// </summary>
	public const int cars = 6;
	/// <summary>
	/// Sets how many tracks are built and the layout of LevelArray, where level i uses track i %
	/// tracks.
	/// </summary>
	public const int tracks = 4;
	/// <summary>
	/// Sets how many opponents sit in Racers and the numberOfOpponents of every level.
	/// </summary>
	public const int opponents = 3;

	/// <summary>
	/// Program calls this before its first LoadLevel; both preloader names share one builder and
	/// differ only in its flag.
	/// </summary>
	public static void Register()
	{
		PlayerLoop.AddScene("Preloader", () => Preloader(false));
		PlayerLoop.AddScene("AnimationPreloader", () => Preloader(true));
		PlayerLoop.AddScene("GameScene", GameScene);
	}

	static GameObject Make(string name, GameObject parent = null, bool active = true, bool ui = true)
	{
		// ui true gives the object a RectTransform so it can sit under UI parents; managers and
		// world objects pass false and keep a plain Transform.
		GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// The component is returned, not the object; callers reach the object through its gameObject.
	/// </summary>
	static T Make<T>(string name, GameObject parent = null, bool active = true, bool ui = true) where T : Component =>
		Make(name, parent, active, ui).AddComponent<T>();

	static Text Label(string name, GameObject parent, string text = "")
	{
		Text label = Make<Text>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>
	/// A null onClick leaves a button with no listener, as for the garage's Buy, Play, Left and
	/// Right; a null text adds no child label.
	/// </summary>
	static GameObject Button(string name, GameObject parent, UnityAction onClick = null, string text = null)
	{
		Button button = Make<Button>(name, parent);
		if (onClick != null)
			button.onClick.AddListener(onClick);
		if (text != null)
			Label("Label", button.gameObject, text);
		return button.gameObject;
	}

	/// <summary>
	/// firstPanel may be null, as for the title's Garage entry; the Play and Back entries pass the
	/// level select panel.
	/// </summary>
	static GameObject Navigate(string name, GameObject parent, ScreenName screen, GameObject firstPanel)
	{
		NavigateToScreen navigate = Clickable<NavigateToScreen>(name, parent);
		navigate.sceneName = screen;
		navigate.firstPanel = firstPanel;
		return navigate.gameObject;
	}

	// A button whose click sends the OnClick message to its own object.
	static T Clickable<T>(string name, GameObject parent) where T : Component
	{
		T component = Make<T>(name, parent);
		// SendMessage reaches every OnClick method on the object's components, so the component
		// receives the click without a listener of its own.
		component.gameObject.AddComponent<Button>().onClick.AddListener(() => component.gameObject.SendMessage("OnClick"));
		return component;
	}

	// A prefab: an asset that Instantiate copies, and that is not itself in the scene.
	static GameObject Prefab(GameObject go)
	{
		PlayerLoop.MakeAsset(go);
		return go;
	}

	/// <summary>
	/// Every element starts hidden, and none shows until index or value is set; with Off and On,
	/// value true shows On.
	/// </summary>
	static CustomToggleElements Toggle(string name, GameObject parent, params string[] elements)
	{
		CustomToggleElements toggle = Make<CustomToggleElements>(name, parent);
		toggle.elements = elements.Select(e => Make(e, toggle.gameObject, false)).ToArray();
		return toggle;
	}

	/// <summary>
	/// The animated variant returns early, so it never gets a Preloader1 or logo.
	/// </summary>
	static void Preloader(bool animation)
	{
		if (animation)
		{
			FramesAnimationUI frames = Make<FramesAnimationUI>("Animation");
			frames.gameObject.AddComponent<Image>();
			// Twelve frames at FramesAnimationUI's default 24 per second make one pass last half a
			// second.
			frames.frames = Enumerable.Range(0, 12).Select(i => new Sprite { name = "Frame" + i }).ToArray();
			Make<SimpleAnimationPreloader>("Preloader").animationObject = frames;
			return;
		}
		// The logo starts hidden and carries an Image with a blank sprite.
		Preloader1 preloader = Make<Preloader1>("Preloader");
		preloader.logo = Make("Logo", preloader.gameObject, false);
		preloader.logo.AddComponent<Image>();
	}

	/// <summary>
	/// Resolved against the program's own folder, not the current folder that UpdateSettings writes
	/// to.
	/// </summary>
	static string SettingsFolder => Path.Combine(AppContext.BaseDirectory, "settings");

	static void GameScene()
	{
		// The EventSystem delivers pointer events, without which neither buttons nor
		// IsPressedButton pedals get presses.
		Make<EventSystem>("EventSystem", null, true, false);
		LocalDataManager localData = Make<LocalDataManager>("LocalDataManager", null, true, false);
		localData.companyName = "Example Studio";
		localData.appName = "Racing Game";
		localData.shortAppName = "RacingGame";
		localData.bundleId = "com.examplestudio.racinggame";
		localData.bundleVersion = "1.0";
		localData.bundleVersionCode = 1;
		localData.customSpreadsheetId = "racing-game-settings";
		localData.customSpreadsheetPass = "racing-game-password";
		// Files are read in worksheets order so string i holds worksheet i, and a non-empty string
		// lets getDataFromSpreadsheet answer without fetching; a missing file makes ReadAllText
		// throw and stops the build.
		localData.localDataStrings = worksheets.Select(w => File.ReadAllText(Path.Combine(SettingsFolder, w + ".json"))).ToList();
		Make<DataManager>("DataManager", null, true, false);
		Make<GameManager>("GameManager", null, true, false);
		// Managers derived from CustomUnitySingletonPersistent, such as AnalyticsManager, are kept
		// across loads, and the copies a later load of this scene makes destroy themselves.
		Make<GlobalAdManager>("GlobalAdManager", null, true, false);
		Make<SoundManager>("SoundManager", null, true, false);
		CursorManager cursors = Make<CursorManager>("CursorManager", null, true, false);
		cursors.PointerCursor = new Texture2D { name = "PointerCursor" };
		cursors.HoverCursor = new Texture2D { name = "HoverCursor" };
		Make<AnalyticsManager>("AnalyticsManager", null, true, false);
		Make<TransitionManager>("TransitionManager", null, true, false);
		Make<MobileManager>("MobileManager", null, true, false);
		Make<SocialManager>("SocialManager", null, true, false);
		Make<StoreManager>("StoreManager", null, true, false);
		Make<Chartboost>("Chartboost", null, true, false);
		Make<ChartboostCustomManager>("ChartboostCustomManager", null, true, false);
		Race_Manager race = Make<Race_Manager>("RaceManager", null, true, false);

		// The world is built before the UI so the HUD can be handed its container; the container
		// starts hidden, so LevelContainer picks no track until it is shown.
		GameObject gameContainer = GameWorld(race);
		GameObject raceCamera = Make("RaceCamera", null, false, false);
		GameObject garageWorld = Make("GarageWorld", null, false, false);
		// The garage world and its camera start hidden and are handed to Garage below.
		VehicleCameraController garageCamera = Make<VehicleCameraController>("GarageCamera", null, false, false);

		UserInterface ui = Make<UserInterface>("UserInterface");
		GameObject title = Make("Titlescreen", ui.gameObject);
		GameObject garageScreen = Make("Garage", ui.gameObject, false);
		GameObject game = Make("Game", ui.gameObject, false);
		// Only the title screen starts active; the garage and game screens are hidden.
		ui.screens = new[] { title, garageScreen, game };
		ui.levelSelect = LevelSelectPanel(title);
		ui.storePanel = StorePanel(ui.gameObject);
		// The level select panel sits under the title screen, while the store sits under the
		// interface root.
		ui.panels = new[] { ui.levelSelect, ui.storePanel };
		// One hidden coin indicator, handed to Garage.
		GameObject coins = Make("Coins", ui.gameObject, false);

		// The title's Play and the garage's Back use the same screen and first panel.
		Navigate("Play", title, ScreenName.Titlescreen, ui.levelSelect);
		Navigate("Garage", title, ScreenName.Garage, null);
		Clickable<MoreGamesButtonPlatform>("MoreGames", title);
		// UserInterface.Instance and storePanel are read at click time, not at build time.
		Button("Store", title, () => UserInterface.Instance.goToPanel(UserInterface.Instance.storePanel));
		Button("Like", title, () => PersistentLocalSingleton<SocialManager>.Instance.likePage());
		Button("Share", title, () => PersistentLocalSingleton<SocialManager>.Instance.shareOnTwitter());
		UnityEngine.UI.Toggle music = Make<UnityEngine.UI.Toggle>("Music", title);
		music.onValueChanged.AddListener(on => SoundManager.Instance.musicEnabled = on);
		// Only the music toggle sets music to true; the sound toggle keeps the default.
		music.gameObject.AddComponent<SoundToggle>().music = true;
		UnityEngine.UI.Toggle sound = Make<UnityEngine.UI.Toggle>("Sound", title);
		sound.onValueChanged.AddListener(on => SoundManager.Instance.soundEnabled = on);
		sound.gameObject.AddComponent<SoundToggle>();

		// Garage goes on the existing Garage screen object instead of a new one.
		Garage garage = garageScreen.AddComponent<Garage>();
		garage.menuPanel = Make("Menu", garageScreen, false);
		garage.garageObject = garageWorld;
		garage.buyButton = Button("Buy", garage.menuPanel);
		// Buy is made without text, so this label is its only one.
		garage.buyLabel = Label("Label", garage.buyButton);
		garage.playButton = Button("Play", garage.menuPanel);
		garage.leftButton = Button("Left", garage.menuPanel);
		garage.rightButton = Button("Right", garage.menuPanel);
		garage.lockedCarPanel = Make("Locked", garage.menuPanel, false);
		Label("Text", garage.lockedCarPanel, "Coming in a game update");
		Button("Store", garage.menuPanel, () => UserInterface.Instance.goToPanel(UserInterface.Instance.storePanel));
		Navigate("Back", garage.menuPanel, ScreenName.Titlescreen, ui.levelSelect);
		// Six hidden objects, Car0 to Car5, under the garage world.
		garage.carsArray = Enumerable.Range(0, cars).Select(i => Make("Car" + i, garageWorld, false, false)).ToArray();
		garage.camera = garageCamera;
		garage.coinIndicator = coins;

		GameHud hud = game.AddComponent<GameHud>();
		hud.gameContainer = gameContainer;
		hud.RaceCamera = raceCamera;
		hud.levelSelect = ui.levelSelect;
		// Made hidden before the HUD's Pause button so that button's handler can open it.
		GameObject pause = Make("Pause", game, false);
		hud.hudPanel = Make("Hud", game);
		Button("Pause", hud.hudPanel, () => UserInterface.Instance.goToPanel(pause));
		Controls(hud.hudPanel);
		hud.tutorialPanel = Make("Tutorial", game, false);
		Label("Text", hud.tutorialPanel, "Steer with the arrows or by tilting, brake with the pedal");
		// Close and Resume both return to basePanel, read at click time.
		Button("Close", hud.tutorialPanel, () => UserInterface.Instance.goToPanel(UserInterface.Instance.basePanel));
		Button("Resume", pause, () => UserInterface.Instance.goToPanel(UserInterface.Instance.basePanel));
		// These handlers are taken as method groups, so each stays bound to this hud.
		Button("Restart", pause, hud.restartClick);
		Button("Levels", pause, hud.continueClick);
		Button("Menu", pause, hud.menuClick);
		Button("Garage", pause, hud.garageClick);
		hud.winPanel = Make("Win", game, false);
		Label("Text", hud.winPanel, "Finished!");
		Button("Continue", hud.winPanel, hud.clockContinueFromWin);
		Button("Levels", hud.winPanel, hud.levelClick);
		// The delegate reads MobileUIController.Instance on each call and returns steering,
		// throttle and brakes as one tuple.
		race.playerControls = () => (MobileUIController.Instance.uiSteering, MobileUIController.Instance.uiThrottle, MobileUIController.Instance.uiBrakes);
	}

	/// <summary>
	/// Pack and level buttons are built up front, globalMaxPacks and levelsPerPack of them, and
	/// added to elementsList; the store table copies a prefab instead.
	/// </summary>
	static GameObject LevelSelectPanel(GameObject title)
	{
		LevelSelect select = Make<LevelSelect>("LevelSelect", title, false);
		select.packsObject = Make("Packs", select.gameObject);
		// The packs list shows first and the levels list starts hidden.
		select.levelsObject = Make("Levels", select.gameObject, false);
		select.packsTable = select.packsObject.AddComponent<UIDynamicTable>();
		select.levelsTable = select.levelsObject.AddComponent<UIDynamicTable>();
		for (int i = 0; i < DataManager.globalMaxPacks; i++)
		{
			PackButton pack = Make<PackButton>("Pack" + i, select.packsObject);
			pack.gameObject.AddComponent<Button>();
			pack.title = Label("Title", pack.gameObject);
			pack.locked = Make("Locked", pack.gameObject);
			select.packsTable.elementsList.Add(pack.gameObject);
		}
		// The packs Back returns to basePanel; the levels Back, at the end, calls backToPanels.
		Button("Back", select.packsObject, () => UserInterface.Instance.goToPanel(UserInterface.Instance.basePanel));
		for (int i = 0; i < DataManager.levelsPerPack; i++)
		{
			LevelButton level = Make<LevelButton>("Level" + i, select.levelsObject);
			level.gameObject.AddComponent<Button>();
			level.title = Label("Title", level.gameObject);
			// Locked and free are one-element arrays, each holding a single child.
			level.locked = new[] { Make("Locked", level.gameObject) };
			level.free = new[] { Make("Free", level.gameObject) };
			level.stars = Make<UIDynamicTable>("Stars", level.gameObject);
			// Three stars, each a two-element toggle with Off first and On second.
			for (int s = 0; s < 3; s++)
				level.stars.elementsList.Add(Toggle("Star" + s, level.stars.gameObject, "Off", "On").gameObject);
			// The video unlock button starts hidden.
			level.unlockButton = Make("UnlockWithVideo", level.gameObject, false);
			level.trackIndexLabel = Label("Track", level.gameObject);
			level.directionalLabel = Label("Direction", level.gameObject);
			level.modeLabel = Label("Mode", level.gameObject);
			level.lapsLabel = Label("Laps", level.gameObject);
			level.opponentsLabel = Label("Opponents", level.gameObject);
			select.levelsTable.elementsList.Add(level.gameObject);
		}
		Button("Back", select.levelsObject, select.backToPanels);
		return select.gameObject;
	}

	static GameObject StorePanel(GameObject parent)
	{
		StorePanel store = Make<StorePanel>("Store", parent, false);
		store.buttonsDiamondsTable = Make<UIDynamicTable>("Buttons", store.gameObject);
		// Made without a parent and turned into an asset, so the scene holds no copy of it.
		ItemButtonStore item = Make<ItemButtonStore>("DiamondButton");
		item.gameObject.AddComponent<Button>();
		item.valueLabel = Label("Value", item.gameObject);
		item.priceLabel = Label("Price", item.gameObject);
		// Five icon elements; setButton's index picks one, so index 2 shows Icon2 and hides the
		// other four.
		item.icon = Toggle("Icon", item.gameObject, "Icon0", "Icon1", "Icon2", "Icon3", "Icon4");
		store.buttonsDiamondsTable.elementPrefab = Prefab(item.gameObject);
		// The field holds the label's object, not its Text.
		store.removeAdsLabel = Label("RemoveAds", store.gameObject, "Any purchase removes the ads").gameObject;
		Button("Restore", store.gameObject, store.resetTransactions);
		Button("Close", store.gameObject, () => UserInterface.Instance.goToPanel(UserInterface.Instance.basePanel));
		return store.gameObject;
	}

	/// <summary>
	/// The seven pedals are IsPressedButtons, each pressed from pointer down until pointer up.
	/// </summary>
	static void Controls(GameObject hudPanel)
	{
		MobileUIController controls = Make<MobileUIController>("Controls", hudPanel);
		Func<string, IsPressedButton> pedal = name => Make<IsPressedButton>(name, controls.gameObject);
		controls.leftButton = pedal("Left");
		controls.rightButton = pedal("Right");
		controls.rightButtonRight = pedal("RightRight");
		controls.accButton = pedal("Accelerate");
		controls.brakeButtonRight = pedal("BrakeRight");
		controls.brakeButtonMiddle = pedal("BrakeMiddle");
		controls.brakeButtonLeft = pedal("BrakeLeft");
		// Two keyframes take the curve from 0 at time 0 to 1 at time 1.
		controls.SteeringCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	}

	// The race world: tracks, the player's car, the opponents and the minimap.
	static GameObject GameWorld(Race_Manager race)
	{
		// The container starts hidden and LevelContainer is added while it is, so its OnEnable
		// runs only when the container is shown.
		GameObject container = Make("GameContainer", null, false, false);
		LevelContainer levels = container.AddComponent<LevelContainer>();
		levels.trackArray = new LevelContainer.Track[tracks];
		for (int t = 0; t < tracks; t++)
		{
			GameObject track = Make("Track" + t, container, false, false);
			// Widths grow by 20 a track, 100, 120, 140, 160, and depth stays 80.
			track.transform.localScale = new Vector3(100 + 20 * t, 1, 80);
			// Forward comes before Reverse to match the Direction enum, since OnEnable shows
			// direction i where i equals the level's direction.
			levels.trackArray[t] = new LevelContainer.Track { TrackObject = track, directions = new[] { "Forward", "Reverse" }.Select(d => Direction(d, track)).ToArray() };
		}
		// For level 5: track 1, 5 / 4 = 1 so Reverse, Circuit, 3 laps; level 7: track 3, Sprint, 3
		// laps; level 8: track 0, 8 / 4 = 2 so Forward, 4 laps.
		levels.LevelArray = Enumerable.Range(0, DataManager.globalTotalLevels).Select(i => new LevelContainer.Level
		{
			trackIndex = i % tracks,
			direction = (LevelContainer.Direction)(i / tracks % 2),
			raceType = i % tracks == tracks - 1 ? LevelContainer.RaceType.Sprint : LevelContainer.RaceType.Circuit,
			numberOfLaps = 2 + i / tracks,
			numberOfOpponents = opponents
		}).ToArray();

		// The player car is built in full and then made an asset, so the scene holds only copies
		// that the race makes.
		GameObject car = Make("PlayerCar", null, true, false);
		car.AddComponent<Rigidbody>();
		car.AddComponent<CarSelfRighting>();
		Make<CarShadow>("Shadow", car, true, false);
		CarSkinContainer skins = Make<CarSkinContainer>("Skins", car, true, false);
		// Six skins, each with its own CoM child, one a garage car.
		skins.cars = Enumerable.Range(0, cars).Select(i =>
		{
			CarSkinElement skin = Make<CarSkinElement>("Skin" + i, skins.gameObject, true, false);
			Make("CoM", skin.gameObject, true, false);
			return skin;
		}).ToArray();
		CarSkinMaterial paint = car.AddComponent<CarSkinMaterial>();
		GameObject body = Make("Body", car, true, false);
		body.AddComponent<Renderer>();
		// One body renderer with three materials, Red, Blue and Chrome.
		paint.objects = new[] { new CarSkinMaterial.GameObjectMaterial { gameObject = body, materials = new[] { new Material { name = "Red" }, new Material { name = "Blue" }, new Material { name = "Chrome" } } } };
		paint.spotLight = Make("SpotLight", car, false, false);
		race.PlayerCarPrefab = Prefab(car);

		// Opponent i sits at 3(i + 1) across and −5(i + 1) along, so (3, 0, −5), (6, 0, −10) and
		// (9, 0, −15).
		race.racerContainer = Make("Racers", container, true, false);
		for (int i = 0; i < opponents; i++)
			Make("Opponent" + i, race.racerContainer, true, false).transform.localPosition = new Vector3(3 * (i + 1), 0, -5 * (i + 1));

		// The map is built with the UI default, so the transform cast on the next line finds a
		// RectTransform.
		NewMinimap map = Make<NewMinimap>("Minimap", Make("MapCanvas", container));
		((RectTransform)map.transform).sizeDelta = new Vector2(200, 200);
		// Both blips are assets; only the opponent's has isOpponent set.
		map.mainBlip = Prefab(Make<Blip>("PlayerBlip").gameObject).transform;
		Blip opponentBlip = Make<Blip>("OpponentBlip");
		opponentBlip.isOpponent = true;
		map.opponentBlip = Prefab(opponentBlip.gameObject).transform;
		// One hidden map blip per track, in trackArray order, so blip t follows track t.
		map.mapBlips = levels.trackArray.Select((track, t) =>
		{
			MapBlip trackMap = Make<MapBlip>("Track" + t + "Map", map.gameObject, false);
			trackMap.target = track.TrackObject.transform;
			return trackMap.transform;
		}).ToArray();
		return container;
	}

	/// <summary>
	/// Built hidden, so only LevelContainer's OnEnable shows a direction.
	/// </summary>
	static TrackDirectionActivator Direction(string name, GameObject track)
	{
		TrackDirectionActivator direction = Make<TrackDirectionActivator>(name, track, false, false);
		direction.WaypointContainer = Make("Waypoints", direction.gameObject, true, false);
		direction.SpawnPointContainer = Make("SpawnPoints", direction.gameObject, true, false);
		direction.StartPointContainer = Make("Start", direction.gameObject, true, false);
		// Local offsets scale with the track's depth of 80, so ±0.25 puts the start 20 units from
		// the track's centre, behind it going forward and ahead going in reverse.
		direction.StartPointContainer.transform.localPosition = new Vector3(0, 0, name == "Forward" ? -0.25f : 0.25f);
		// The reverse start is turned half round to face the other way.
		direction.StartPointContainer.transform.localRotation = Quaternion.Euler(0, name == "Forward" ? 0 : 180, 0);
		return direction;
	}
}
