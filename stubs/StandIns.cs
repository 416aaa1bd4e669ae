// Stand-in support: the native dialogs that wait for the typed command "answer", and the reset of
// every plug-in stand-in's state between sessions in one process.
using System;
using System.Collections.Generic;

internal static class StandIns
{
	// Open dialogs, newest last; "answer" closes the newest.
	internal static readonly List<Action<string>> dialogs = new List<Action<string>>();

	internal static void OpenDialog(string text, Action<string> onAnswer)
	{
		Console.WriteLine("[Dialog] " + text);
		dialogs.Add(onAnswer);
	}

	internal static void Answer(string result)
	{
		if (dialogs.Count == 0)
		{
			Console.WriteLine("No dialog is open");
			return;
		}
		Action<string> close = dialogs[dialogs.Count - 1];
		dialogs.RemoveAt(dialogs.Count - 1);
		close(result.Trim().ToUpperInvariant());
	}

	internal static void Reset()
	{
		dialogs.Clear();
		ChartboostSDK.Chartboost.ResetStandIn();
		UnityEngine.Advertisements.Advertisement.ResetStandIn();
		AudioController.ResetStandIn();
		OneSignal.ResetStandIn();
		UM_InAppPurchaseManager.ResetStandIn();
		UltimateMobileSettings.Instance.InAppProducts.Clear();
	}
}
