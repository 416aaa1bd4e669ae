using UnityEngine;

public class TransitionManager : CustomUnitySingletonPersistent<TransitionManager>
{
	public void navigateToScene(string sceneName)
	{
		print("Loading scene " + sceneName);
		Application.LoadLevel(sceneName);
	}
}
