using System.IO;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Keeps the player's saved data: loaded from Application.persistentDataPath when the game starts,
/// and saved there when the game pauses or quits.
/// </summary>
public class BaseDataManager : MonoBehaviour
{
	protected static BaseDataManager _instance;

	PersistentObjectBaseData savedObject;

	public PersistentObjectBaseData persistentObject
	{
		get { return savedObject; }
	}

	static string savePath
	{
		get { return Path.Combine(Application.persistentDataPath, "progress.json"); }
	}

	protected virtual void Awake()
	{
		if (_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
		savedObject = File.Exists(savePath) ? JsonConvert.DeserializeObject<PersistentObjectData>(File.ReadAllText(savePath)) : new PersistentObjectData();
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
			save();
	}

	void OnApplicationQuit()
	{
		save();
	}

	void save()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(savePath, JsonConvert.SerializeObject(savedObject));
		print("Progress saved to " + savePath);
	}
}
