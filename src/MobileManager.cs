/*
 * Wraps the native mobile features the game uses: immersive mode, push notification setup, Android
 * dialogs, the rate prompt and a loading overlay. Setup in Awake and Start is skipped in the
 * editor. Start reads the Apple ID and push settings from LocalDataManager's localData. The back
 * key opens an exit dialog unless ChartboostCustomManager handles it, and rateThisApp counts its
 * own calls to decide when to ask for a rating.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MobileManager : PersistentLocalSingleton<MobileManager> {

	internal int transitionsForRate = 0;

	/// <summary>
	/// Outside the editor, enters immersive mode and cancels all pending local notifications at
	/// launch.
	/// </summary>
	protected override void CustomAwake(){
		if (Application.isEditor)
			return;

		SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode ();
		SA_Singleton<UM_NotificationController>.instance.CancelAllLocalNotifications ();
	}

	protected override void CustomStart () {
		if (Application.isEditor)
		    return;

		IOSNativeSettings.Instance.AppleId = CustomUnitySingletonPersistent<LocalDataManager> .Instance .
			localData .appleId;

		// The Google project number is passed only on Android; other platforms get null.
		OneSignal.Init (CustomUnitySingletonPersistent < LocalDataManager> .Instance.localData.pushOneSignalAppID, Application.platform == RuntimePlatform.Android ? CustomUnitySingletonPersistent < LocalDataManager> .Instance.localData.googleProjectNumber : null, HandleNotification, true);
	}

	// Gets called when the player opens the notification.
	private static void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
	{
		print("The message sent is : " + message );
		// The notification text becomes the analytics event label, so each distinct message is
		// reported separately.
		CustomUnitySingletonPersistent<AnalyticsManager> .Instance.SendEventHit("NotificationMessage", "ClickNotification", message, 1);
	}

    void OnApplicationQuit()
    {
        scheduleLocalNotifications();
    }

    void OnApplicationPause(bool paused){
		if (paused)
			scheduleLocalNotifications ();
	}

	void scheduleLocalNotifications(){
	}

    void Update(){
        // On Android the back button arrives as Escape. The exit dialog appears only when
        // ChartboostCustomManager.onBackPressed returns false.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!PersistentLocalSingleton<ChartboostCustomManager>.Instance.onBackPressed()) {
                // Only a Yes answer quits; answering No just closes the dialog.
                nativeDialog("Close App", "Are you sure you want to exit this app?", null, null, delegate (){
                    Application.Quit();
                }, "No", "Yes");
            }
        }
    }

    public void nativeMessage(string title, string message, Action onClose = null, string ok = "Ok")
    {
        AndroidMessage msg = AndroidMessage.Create(title, message, ok);
        msg.OnComplete = () => {
            // The handler unhooks itself before running onClose.
            msg.OnComplete = null;
            Debug.Log("Android Message was just closed");
            if (onClose != null)
                onClose();
        };
    }

    public void nativeDialog(string title, string message, Action onClose = null, Action onClickNo = null, Action onClickYes = null, string textNo = "No", string textYes = "Yes")
    {
        AndroidDialog dialog = AndroidDialog.Create(title, message, textYes, textNo);
        dialog.OnComplete = (result) => {
            dialog.OnComplete = null;
            Debug.Log("Android Dialog was just closed " + result);
            // onClose runs first for every result, followed by the matching Yes or No action. Any
            // other result triggers only onClose.
            if (onClose != null)
                onClose();
            switch (result)
            {
                case AndroidDialogResult.YES:
                    if (onClickYes != null)
                        onClickYes();
                    break;
                case AndroidDialogResult.NO:
                    if (onClickNo != null)
                        onClickNo();
                    break;
            }
        };
    }

    void showRatePopUp(string title, string message, string url, Action onComplete = null, Action onRated = null, Action onRemind = null, Action onDeclined = null)
    {
        Debug.Log("Show rate Pop Up!");
        AndroidRateUsPopUp rate = AndroidRateUsPopUp.Create(title, message, url);
        // onComplete runs for every result before the action for the pressed button.
        rate.OnComplete = (AndroidDialogResult result) => {
            Debug.Log("Complete rate Pop Up!");
            rate.OnComplete = null;
            if (onComplete != null) onComplete();
            switch (result)
            {
                case AndroidDialogResult.RATED:
                    Debug.Log("Rate button pressed");
                    if (onRated != null) onRated();
                    break;
                case AndroidDialogResult.REMIND:
                    Debug.Log("Remind button pressed");
                    if (onRemind != null) onRemind();
                    break;
                case AndroidDialogResult.DECLINED:
                    Debug.Log("Decline button pressed");
                    if (onDeclined != null) onDeclined();
                    break;
            }
        };
    }

    public void rateThisApp()
    {
        if (!DataManager.Instance.persistentObject.hasRatedApp)
        {
            // The comparison uses the value before the increment. With a threshold of 3, the first
            // four calls see 0, 1, 2 and 3 and are skipped. The fifth sees 4 and shows the prompt,
            // so the prompt appears on call threshold plus two, and the count then restarts at 0.
            if (transitionsForRate++ > CustomUnitySingletonPersistent<LocalDataManager> .Instance.localData.rateThisAppAfterTransitions)
            {
                transitionsForRate = 0;
                string title = "Like this game?";
                string message = "Please rate to support future updates!";
                // Uses LocalDataManager's own bundleId field, not the one in localData.
                string url = "market://details?id=" + CustomUnitySingletonPersistent<LocalDataManager>.Instance.bundleId;
                // Rating or declining sets hasRatedApp and stops all later prompts. Remind leaves
                // it false, so counting continues.
                showRatePopUp(title, message, url, null, delegate() {
                    CustomUnitySingletonPersistent<AnalyticsManager> .Instance.SendEventHit("RateThisApp", "RateThisApp", "Rated", 1);
                    DataManager.Instance.persistentObject.hasRatedApp = true;
                }, delegate() {
                    CustomUnitySingletonPersistent<AnalyticsManager> .Instance.SendEventHit("RateThisApp", "RateThisApp", "Remind", 1);
                }, delegate() {
                    CustomUnitySingletonPersistent<AnalyticsManager> .Instance.SendEventHit("RateThisApp", "RateThisApp", "Declined", 1);
                    DataManager.Instance.persistentObject.hasRatedApp = true;
                });
            }
        }
    }

	/// <summary>
	/// Shows a native Android preloader with the default text until hidePreloader is called.
	/// </summary>
	public void showPreloader( string title="Loading", string message="Wait 2 seconds please"){
		AndroidNativeUtility.ShowPreloader (title, message);
	}

	public void hidePreloader( ){
		AndroidNativeUtility.HidePreloader ();
	}
}
