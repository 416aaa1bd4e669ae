// Stand-ins for the remaining plug-ins, not rebuilt: Facebook settings, OneSignal push,
// AudioController, the RacingGameKit race manager, the EVP camera, SS_CameraFade and Opencoding's
// console.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	// Only so that "using Facebook;" compiles: the game calls nothing in this namespace.
	public static class FacebookNamespace { }
}

namespace Opencoding.Console
{
	// Only so that "using Opencoding.Console;" compiles: the game calls nothing in this namespace.
	public static class ConsoleNamespace { }
}

public class FBSettings
{
	public static FBSettings Instance { get; } = new FBSettings();
	public string[] AppLabels;
	public string[] AppIds;
}

public class FBResult
{
	public FBResult(string error) { Error = error; }
	public string Error { get; }
}

public class OneSignal
{
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
	static NotificationReceived handler;

	public static void Init(string appId, string googleProjectNumber, NotificationReceived notificationHandler, bool autoRegister)
	{
		handler = notificationHandler;
		Console.WriteLine("OneSignal: registered with app id " + appId);
	}

	// The player opens a push notification (typed command "notify").
	internal static void Open(string message)
	{
		if (handler == null) Console.WriteLine("OneSignal: not initialised, notification dropped");
		else handler(message, new Dictionary<string, object>(), true);
	}

	internal static void ResetStandIn() => handler = null;
}

public static class AudioController
{
	static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();
	static string music;

	public static void SetCategoryVolume(string category, float volume)
	{
		volumes[category] = volume;
		Console.WriteLine("Audio: " + category + " volume " + volume);
	}

	public static bool IsPlaying(string name) => music == name;

	public static void PlayMusic(string name)
	{
		music = name;
		Console.WriteLine("Audio: playing " + name);
	}

	internal static void ResetStandIn()
	{
		volumes.Clear();
		music = null;
	}
}

namespace RacingGameKit
{
	// The racing engine: it makes the player's car for each race, drives it from the controls that
	// the scene hands it, and reports the player's finish (typed command "finish").
	public class Race_Manager : MonoBehaviour
	{
		public static Race_Manager Instance;
		public GameObject PlayerCarPrefab, PlayerCarObject, racerContainer, Waypoints, SpawnPoints, FinishPoint;
		public Func<(float steering, bool throttle, bool brakes)> playerControls;
		public event Action<int> OnPlayerFinished;
		(float, bool, bool) lastControls;

		GameObject startPoint;

		void Awake() { Instance = this; }

		// A race opens when the active direction hands over its start: the last race's car is removed
		// and the player's car is made anew at the start, in the race world beside the racers.
		public GameObject StartPoint
		{
			get => startPoint;
			set
			{
				startPoint = value;
				Destroy(PlayerCarObject);
				PlayerCarObject = Instantiate(PlayerCarPrefab);
				PlayerCarObject.transform.SetParent(racerContainer.transform.parent, false);
				PlayerCarObject.transform.position = value.transform.position;
				PlayerCarObject.transform.rotation = value.transform.rotation;
			}
		}

		void Update()
		{
			if (playerControls == null || PlayerCarObject == null || !PlayerCarObject.activeInHierarchy) return;
			(float steering, bool throttle, bool brakes) c = playerControls();
			if (!c.Equals(lastControls)) Console.WriteLine("Race: steering " + c.steering + ", throttle " + c.throttle + ", brakes " + c.brakes);
			lastControls = c;
			Transform car = PlayerCarObject.transform;
			car.rotation = Quaternion.Euler(0, c.steering * 90f * Time.deltaTime, 0) * car.rotation;
			if (c.throttle) car.position += car.forward * (20f * Time.deltaTime);
		}

		internal static void ReportFinish(int place)
		{
			if (Instance == null || Instance.StartPoint == null || !Instance.PlayerCarObject.activeInHierarchy)
				Console.WriteLine("Race: no race is running");
			else
			{
				Console.WriteLine("Race: the player finished in place " + place);
				Instance.OnPlayerFinished?.Invoke(place);
			}
		}
	}
}

namespace EVP
{
	public class VehicleCameraController : MonoBehaviour
	{
		public Transform target;
		public void SetTarget(Transform newTarget) { target = newTarget; }
	}
}

public class SS_CameraFade : MonoBehaviour
{
	float delay, duration;
	Action onFinish;

	// Calls back once the delay and the fade have passed.
	public static void StartAlphaFade(Color color, bool isFadeIn, float fadeDuration, float fadeDelay, Action OnFadeFinish = null)
	{
		SS_CameraFade fade = new GameObject("SS_CameraFade").AddComponent<SS_CameraFade>();
		fade.delay = fadeDelay;
		fade.duration = fadeDuration;
		fade.onFinish = OnFadeFinish;
	}

	void Update()
	{
		delay -= Time.deltaTime;
		if (delay + duration > 0) return;
		Destroy(gameObject);
		onFinish?.Invoke();
	}
}
