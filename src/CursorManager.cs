/*
 * Swaps the hardware cursor between a pointer and a hover texture on non-mobile platforms. Every
 * frame it raycasts the UI under the mouse and hovers only over a Button, Scrollbar or Toggle.
 * setCursor remembers the current state, so the texture is reassigned only when that state
 * changes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class CursorManager : CustomUnitySingletonPersistent<CursorManager>
{

	public Texture2D PointerCursor;
	public Texture2D HoverCursor;
	public Vector2 hotSpot = Vector2.zero;
	public CursorMode cursorMode = CursorMode.Auto;

	bool isHovering = false;

	void Start()
	{
		// Passes overRide so the pointer texture is applied even though isHovering already starts
		// false.
		if (!Application.isMobilePlatform)
			setCursor(false, true);
	}

	void Update()
	{
		if (!Application.isMobilePlatform)
		{
			if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
			{
				List<RaycastResult> results = new List<RaycastResult>();
				EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = Input.mousePosition }, results);
				Button button = results.Count > 0 ? Utils.FindInParents<Button>(results[0].gameObject) : null;
				// Only the topmost hit is examined, searching up through its parents; a Button
				// counts as clickable unless it has an Image whose sprite is null.
				bool isClickable = button != null && (button.gameObject.GetComponent<Image>() == null || button.gameObject.GetComponent<Image>().sprite != null);

				setCursor(results.Count > 0 && (isClickable || Utils.FindInParents<Scrollbar>(results[0].gameObject) != null || Utils.FindInParents<Toggle>(results[0].gameObject) != null), false);
			}
			else
				setCursor(false, false);
		}
	}

	void setCursor(bool hover, bool overRide = false)
	{
		if (isHovering != hover || overRide)
		{
			isHovering = hover;
			Cursor.SetCursor(hover ? HoverCursor : PointerCursor, hotSpot, cursorMode);
		}
	}

}
