/*
 * When clicked, switches the user interface to the configured screen and first panel, but only
 * while this component is enabled.
 */
using UnityEngine;

public class NavigateToScreen : MonoBehaviour {

	public ScreenName sceneName;
	public GameObject firstPanel;
	
	void OnClick()
	{
		if (enabled)
		{
			UserInterface.Instance.changeScreen(sceneName, firstPanel, null);
		}
	}
}
