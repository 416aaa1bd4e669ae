/*
 * Holds display flags for a minimap blip and caches its own RectTransform in Start, which
 * NewMinimap then uses to position, scale and rotate the blip.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blip : MonoBehaviour
{	
	public bool LockRotation;
	public bool LockScale;
	public bool KeepInBounds = true;
	public bool isOpponent;
	public RectTransform MyRectTransform;
	public float Minscale = 1;
	
	void Start()
	{
		MyRectTransform = GetComponent<RectTransform>();
	}
	void LateUpdate()
	{
	}
}
