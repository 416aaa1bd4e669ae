/*
 * On click, it sends an analytics event tagged with the game type name, then opens the developer's
 * store page. The Google Play build opens the Google Play address, and the iTunes build and every
 * other type open the iTunes address.
 */
using UnityEngine;

public class MoreGamesButtonPlatform : MonoBehaviour
{

	public string GooglePlayUrl = "https://play.google.com/store/apps/developer?id=ExampleStudio";
	public string iTunesUrl = "https://itunes.apple.com/us/artist/example-studio/id000000000";

	void Start ()
	{
	}

	void OnClick ()
	{
		// A disabled component ignores clicks.
		if (!enabled) {
			return;
		}

		CustomUnitySingletonPersistent<AnalyticsManager>.Instance.SendEventHit ("ClickMoreGamesButtonPlatform", "ClickMoreGamesButtonPlatform " + CustomUnitySingletonPersistent<GameManager>.Instance.gameTypeName, CustomUnitySingletonPersistent<GameManager>.Instance.gameTypeName, 1);   

		switch (CustomUnitySingletonPersistent<GameManager>.Instance.gameType) {
		case GameManager.GameType.GooglePlay:
			UtilParking.OpenURL (GooglePlayUrl);
			break;
		case GameManager.GameType.iTunes:
			UtilParking.OpenURL (iTunesUrl);
			break;
		default:
			UtilParking.OpenURL (iTunesUrl);
			break;
		}
	}
}
