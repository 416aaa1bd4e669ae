/*
 * Connects the game to Facebook through the plugin singletons and offers a Twitter share; Facebook
 * work is skipped in the editor. On start it sets the app label and id, subscribes to the plugin's
 * init, focus and auth events, then logs in if an earlier login was recorded, or otherwise only
 * initializes. facebookInit and facebookLogin each hold one pending callback, which runs at once
 * if the plugin is already ready, or later from the event handlers, which clear it.
 */
using System;
using UnityEngine;

public class SocialManager : PersistentLocalSingleton<SocialManager> {

	string CALNENIA_PAGE_ANDROID = "fb://page/100000000000000";
	string CALNENIA_PAGE_IPHONE = "fb://profile/100000000000000";
	string CALNENIA_PAGE_URL = "http://facebook.com/ExampleGameStudio/";



	private Action onFacebookInit;
	private Action onFacebookLogin;



	protected override void CustomStart ()
	{
		if (Application.isEditor) {
			return;
		}

		// These settings are written before facebookInit or facebookLogin is called below, so the
		// plugin starts with this app's id.
		FBSettings.Instance.AppLabels = new string[] { LocalDataManager.Instance.appName };
		FBSettings.Instance.AppIds = new string[] { LocalDataManager.Instance.localData.facebookId };

		SA_Singleton<SPFacebook>.instance.OnInitCompleteAction += OnPluginFacebookInit;
		SA_Singleton<SPFacebook>.instance.OnFocusChangedAction += OnFocusChanged;
		SA_Singleton<SPFacebook>.instance.OnAuthCompleteAction += OnPluginFacebookAuth;
	
		// Only OnPluginFacebookAuth sets this flag, after a successful login, so later launches go
		// straight to login.
		if (DataManager.Instance.persistentObject.hasLoginOnFacebook) {
			facebookLogin();
		} else {
			facebookInit();
		}

	}





	// Facebook
	public void facebookInit(Action onComplete = null) {
		if (Application.isEditor) {
			return;
		}
	
		// Only one init callback is held, so a second call made before init finishes replaces the
		// first.
		onFacebookInit = onComplete;
		if (SPFacebook.instance.IsInited) {
			if (onFacebookInit != null) {
				onFacebookInit();
			}

			onFacebookInit = null;
		} else {
			SPFacebook.instance.Init ();
		}
	}


	public void facebookLogin(Action onComplete = null) {
		if (Application.isEditor) {
			return;
		}

		// Login waits for init, and its callback is stored only once init has completed.
		facebookInit (() => {
			onFacebookLogin = onComplete;
		
			if (SPFacebook.instance.IsLoggedIn) {
				if (onFacebookLogin != null) {
					onFacebookLogin();
				}
				
				onFacebookLogin = null;
			} else {
				SPFacebook.instance.Login ();
			}
		});
	}








	private void OnPluginFacebookInit() {
		Debug.Log("FB init finished");

	
		if (onFacebookInit != null) {
			onFacebookInit();

			onFacebookInit = null;
		}

	}

	private void OnPluginFacebookAuth(FBResult result) {
		if (SPFacebook.instance.IsLoggedIn) {
			Debug.Log("user Login -> true");
			DataManager.Instance.persistentObject.hasLoginOnFacebook = true;

			if (onFacebookLogin != null) {
				onFacebookLogin();
			
				onFacebookLogin = null;
			}
		} else {
			Debug.Log("Failed to log in");
		}
	}

	private void OnFocusChanged(bool focus) {
	}

	public void shareOnTwitter() {

		string message  = "Play this awesome game: " + LocalDataManager.Instance.appName + "   #" + LocalDataManager.Instance.shortAppName;
		SPShareUtility.TwitterShare(message);
	}


	public void likePage() {

		// The editor and web player open the web page directly, with no login or analytics.
		if (Application.isEditor || Application.isWebPlayer) {

			Application.OpenURL(CALNENIA_PAGE_URL);

		} else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {

			AnalyticsManager.Instance.SendEventHit("Social_Action", "Facebook_Click", "Facebook_Click");

			// The page opens only after a successful login, but the click event is sent either
			// way.
			facebookLogin(() => {

				AnalyticsManager.Instance.SendEventHit("Social_Action", "Facebook_Login", "Facebook_Login");

				if (Application.platform == RuntimePlatform.Android) {						
					Application.OpenURL(CALNENIA_PAGE_ANDROID);
				} else {
					Application.OpenURL(CALNENIA_PAGE_IPHONE);
				}

			});
						
		}
	}

}
