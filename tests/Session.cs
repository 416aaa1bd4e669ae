/*
 * Starts the game for one test: the constructor points the game's data path at a fresh temporary
 * folder, captures console output and loads the first scene, and Start reloads the game on that
 * same folder. Tests run one at a time because they share the static player loop and Console.Out.
 * Dispose restores the console, fails the test on any recorded error, resets the loop and deletes
 * the folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game session started as the example starts it, with its own save folder and captured output.
public class Session : IDisposable
{
	public readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	public Session(string firstScene = "Preloader")
	{
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);
		Console.SetOut(output);
		Start(firstScene);
	}

	public void Start(string firstScene = "Preloader")
	{
		PlayerLoop.Reset();
		Scenes.Register();
		Application.LoadLevel(firstScene);
		PlayerLoop.Frames(1);
	}

	public void Run(params string[] commands)
	{
		foreach (string command in commands)
			PlayerLoop.Execute(command);
	}

	/// <summary>What the game printed since the last call.</summary>
	public string Output()
	{
		string text = output.ToString();
		// Clearing the buffer makes each call return only new text.
		output.GetStringBuilder().Clear();
		return text;
	}

	public static GameObject Find(string path) => PlayerLoop.Find(path);

	public static PersistentObjectData Saved => DataManager.Instance.persistentObject;

	public void Dispose()
	{
		Console.SetOut(console);
		Assert.Empty(PlayerLoop.errors);
		PlayerLoop.Reset();
		if (Directory.Exists(dataPath))
			Directory.Delete(dataPath, true);
	}
}
