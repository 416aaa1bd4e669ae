/*
 * Runs the race screen: on enable it hides its child panels, makes the HUD the base panel, starts
 * play at normal speed and subscribes to the race manager's finish event, which OnDisable removes
 * again. Update pauses time while the HUD panel is not active or an ad impression is visible, and
 * resumes once both clear. The button handlers leave the race through the user interface's screen
 * change and pass an interstitial ad call as its callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Opencoding.Console;
using Facebook;
using ChartboostSDK;

public class GameHud : CustomUnitySingleton<GameHud> {

	[HideInInspector]
	public GameState currentState;

	public GameObject gameContainer;
	public GameObject hudPanel;
	public GameObject RaceCamera;
	public GameObject introText;
	public GameObject levelSelect;

	public GameObject tutorialPanel;
	public GameObject winPanel;

	void OnEnable()	{
		// Every child is hidden first, so only the panels chosen by the calls below end up
		// visible.
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.SetActive(false);
		}		

		CustomUnitySingleton<UserInterface>.Instance.setPanelEnabled();
		CustomUnitySingleton<UserInterface>.Instance.setBasePanel(hudPanel);

		gameContainer.SetActive(true);
		RaceCamera.SetActive(true);

		startGame();
		// Subscribed on each enable and removed in OnDisable, so re-entering the screen does not
		// stack handlers.
		RacingGameKit.Race_Manager.Instance.OnPlayerFinished += playerFinished;

		// The tutorial opens only in a normal race whose level number is 0.
		if(!DataManager.Instance.isFreeDrive){
			if(DataManager.Instance.currentLevelNormal == 0){
				CustomUnitySingleton<UserInterface>.Instance.goToPanel(tutorialPanel);                                       
			}
		}
	}

	void OnDisable() {
		CustomUnitySingleton<LevelContainer>.Instance.DeActivateTrack();
		if (RacingGameKit.Race_Manager.Instance != null)
			RacingGameKit.Race_Manager.Instance.OnPlayerFinished -= playerFinished;

		if(gameContainer != null) {
			gameContainer.SetActive(false);
		}

		StopAllCoroutines();
	}

	/// <summary>
	/// The racing engine's finish: the level is recorded with stars for the place (first 3, second 2,
	/// third 1, else 0) and the win panel opens.
	/// </summary>
	void playerFinished(int place) {
		DataManager.Instance.levelComplete(place >= 1 && place <= 3 ? 4 - place : 0);
		currentState = GameState.End;
		CustomUnitySingleton<UserInterface>.Instance.goToPanel(winPanel);
	}

	public void startGame() {
		this.currentState = GameState.Game;
		Time.timeScale = 1;
	}

    
	// Update is called once per frame
	void Update ()
	{
		// Leaving the HUD for any other panel, or an ad covering the screen, freezes time by
		// setting the scale to 0.
		if (currentState == GameState.Game) {
			if (!CustomUnitySingleton<UserInterface>.Instance.isPanelActive(hudPanel) ||
				Chartboost.isImpressionVisible()) {
				currentState = GameState.Pause;
				Time.timeScale = 0;
			}
		}

		// Resume needs both conditions cleared. A frame that just paused cannot pass this check,
		// because its conditions are the opposite of the pause test.
		if (currentState == GameState.Pause &&
			CustomUnitySingleton<UserInterface>.Instance.isPanelActive(hudPanel) &&
			Chartboost.isImpressionVisible() == false) {
			currentState = GameState.Game;
			Time.timeScale = 1;
		}

		if (currentState == GameState.End) {
			// Mathf.Lerp clamps t to 0..1, so a t of 5 yields 0.15, and the finished race keeps
			// running at 15% speed.
			Time.timeScale = Mathf.Lerp(1.0f, 0.15f, 5);
			return;
		}
	}

	#region ButtonFunctions

	public void restartClick() {
		// Restart and continue keep the current state and time scale, while the handlers below
		// reset them to Init and 1 before the change.
		CustomUnitySingleton<UserInterface>.Instance.changeScreen(ScreenName.Game, null, () => {
            CustomUnitySingletonPersistent<GlobalAdManager>.Instance.showInterstitialAds(GlobalAdManager.InterstitialAdsPlacement.restart);
        });
	}

	public void continueClick() {
		CustomUnitySingleton<UserInterface>.Instance.changeScreen(ScreenName.Titlescreen, levelSelect, () => {
            CustomUnitySingletonPersistent<GlobalAdManager>.Instance.showInterstitialAds(GlobalAdManager.InterstitialAdsPlacement.levels);
        });
	}

	public void levelClick() {
		this.currentState = GameState.Init;
		Time.timeScale = 1;
		CustomUnitySingleton<UserInterface>.Instance.changeScreen(ScreenName.Titlescreen, CustomUnitySingleton<UserInterface>.Instance.levelSelect, () => {
            CustomUnitySingletonPersistent<GlobalAdManager>.Instance.showInterstitialAds(GlobalAdManager.InterstitialAdsPlacement.levels);
        });
	}

	public void menuClick() {
		this.currentState = GameState.Init;
		Time.timeScale = 1;
		CustomUnitySingleton<UserInterface>.Instance.changeScreen(ScreenName.Titlescreen, null, () => {
            CustomUnitySingletonPersistent<GlobalAdManager>.Instance.showInterstitialAds(GlobalAdManager.InterstitialAdsPlacement.levels);
        });
	}

	public void garageClick(){
		this.currentState = GameState.Init;
		Time.timeScale = 1;
		CustomUnitySingleton<UserInterface>.Instance.changeScreen(ScreenName.Garage,null, () => {
            CustomUnitySingletonPersistent<GlobalAdManager>.Instance.showInterstitialAds(GlobalAdManager.InterstitialAdsPlacement.levels);
        });  
	}      

	/// <summary>
	/// The level is advanced before the garage opens, so the next race uses the following level.
	/// </summary>
	public void clockContinueFromWin() {
		this.currentState = GameState.Init;
		Time.timeScale = 1;
		DataManager.Instance.setNextLevel();
		CustomUnitySingleton<UserInterface>.Instance.changeScreen( ScreenName.Garage,null, () => {
            CustomUnitySingletonPersistent<GlobalAdManager>.Instance.showInterstitialAds(GlobalAdManager.InterstitialAdsPlacement.levels);
        });
	}
	#endregion

	#region States
	public enum GameState {
		Pause,
		Init,
		Game,
		End
	}
	#endregion
}
