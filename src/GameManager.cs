/*
 * Reports the store platform, fixed to GooglePlay, and its name, looked up in platformNames by the
 * enum's integer value.
 */
using UnityEngine;

public class GameManager : CustomUnitySingletonPersistent<GameManager>
{

	public enum GameType
	{
		iTunes,
		GooglePlay,
        Web
    }

	internal string[] platformNames = new string[] { "iTunes", "GooglePlay", "Web" };

	public GameType gameType
	{
		get{ return GameType.GooglePlay;}
	}

	public string gameTypeName {
		get { return platformNames [(int)gameType]; }
	}

}
