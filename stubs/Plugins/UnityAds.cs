// Stand-in for Unity Ads: not rebuilt. After Initialize with a game id, a video is ready from the
// next frame; showing it plays it to its end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static string gameId;
		static int initFrame;

		public static void Initialize(string id)
		{
			gameId = id;
			initFrame = Time.frameCount;
			Console.WriteLine("Unity Ads: initialised with game id " + id);
		}

		public static bool IsReady() => !string.IsNullOrEmpty(gameId) && Time.frameCount > initFrame;

		public static void Show(ShowOptions options)
		{
			ShowResult result = IsReady() ? ShowResult.Finished : ShowResult.Failed;
			Console.WriteLine("Unity Ads: video " + result);
			options.resultCallback?.Invoke(result);
		}

		internal static void ResetStandIn() => gameId = null;
	}
}
