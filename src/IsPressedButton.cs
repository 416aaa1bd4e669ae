using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pressed from pointer down until pointer up.
/// </summary>
public class IsPressedButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public bool isPressed;

	public void OnPointerDown(PointerEventData eventData)
	{
		isPressed = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		isPressed = false;
	}
}
