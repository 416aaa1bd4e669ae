using UnityEngine;

/// <summary>
/// Kept across scene loads. A second copy, such as the one a scene brings when one is already
/// kept, destroys itself. Instance makes one when no scene holds it yet.
/// </summary>
public class CustomUnitySingletonPersistent<T> : MonoBehaviour where T : Component
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}

	protected virtual void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this as T;
		DontDestroyOnLoad(gameObject);
	}
}
