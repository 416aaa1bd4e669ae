using UnityEngine;

/// <summary>
/// One per scene. Instance finds it even while its object is hidden, as the game container is
/// between races.
/// </summary>
public class CustomUnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<T>(true);
			return instance;
		}
	}
}
