using System;
using UnityEngine;

public enum ScreenName
{
	Titlescreen,
	Garage,
	Game
}

/// <summary>
/// Shows one screen at a time, and one panel at a time over it.
/// </summary>
public class UserInterface : CustomUnitySingleton<UserInterface>
{
	// In the order of ScreenName.
	public GameObject[] screens;
	// Panels that stay open until another opens or a screen changes.
	public GameObject[] panels;
	public GameObject levelSelect;
	public GameObject storePanel;
	// The panel that the current screen opens on, or null where the screen itself is the base.
	public GameObject basePanel;

	GameObject currentPanel;

	public void changeScreen(ScreenName screen, GameObject firstPanel, Action onDone)
	{
		for (int i = 0; i < screens.Length; i++)
			screens[i].SetActive(false);
		setPanelEnabled();
		basePanel = null;
		screens[(int)screen].SetActive(true);
		if (firstPanel != null)
			goToPanel(firstPanel);
		// Each screen change counts as a transition for the rate prompt.
		PersistentLocalSingleton<MobileManager>.Instance.rateThisApp();
		if (onDone != null)
			onDone();
	}

	/// <summary>
	/// Closes the panels left open, so that a screen opens on its own base panel.
	/// </summary>
	public void setPanelEnabled()
	{
		foreach (GameObject panel in panels)
			panel.SetActive(false);
		currentPanel = null;
	}

	public void setBasePanel(GameObject panel)
	{
		basePanel = panel;
		goToPanel(panel);
	}

	/// <summary>
	/// Hides the open panel and shows this one; null only hides.
	/// </summary>
	public void goToPanel(GameObject panel)
	{
		if (currentPanel != null)
			currentPanel.SetActive(false);
		currentPanel = panel;
		if (panel != null)
			panel.SetActive(true);
	}

	public bool isPanelActive(GameObject panel)
	{
		return currentPanel == panel && panel.activeInHierarchy;
	}

	public void completeTransaction(bool success)
	{
		PersistentLocalSingleton<MobileManager>.Instance.nativeMessage("Store", success ? "Thank you! Your diamonds have been added." : "The purchase did not go through.");
	}
}
