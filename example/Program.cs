// The start: does Unity's part. It registers the scenes, loads the first one and runs frames while
// it reads typed commands from standard input.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		if (args.Length > 0 && args[0] == "update")
		{
			UpdateSettings();
			return;
		}
		Application.LoadLevel(args.Length > 0 ? args[0] : "Preloader");
		// The preloader plays before the first command is read.
		PlayerLoop.Frames(1);
		Console.WriteLine("Ready. Commands: " + PlayerLoop.Commands);
		PlayerLoop.Run(Console.In);
	}

	// The studio's update of the settings that the scene holds: every worksheet is fetched anew from
	// the spreadsheet service and written to settings/ in the current folder.
	static void UpdateSettings()
	{
		Application.LoadLevel("GameScene");
		PlayerLoop.Frame();
		LocalDataManager.Instance.mUpdate(() =>
		{
			for (int i = 0; i < Scenes.worksheets.Length; i++)
				if (LocalDataManager.Instance.localDataStrings[i] != null)
					System.IO.File.WriteAllText(System.IO.Path.Combine("settings", Scenes.worksheets[i] + ".json"), LocalDataManager.Instance.localDataStrings[i]);
			Console.WriteLine("Settings written to settings/");
		});
		PlayerLoop.Frames(1);
	}
}
