/*
 * Places a UI blip on the parent NewMinimap each frame, converting its target's world position and
 * yaw through the map's transform methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapBlip : MonoBehaviour
{	
	public NewMinimap map;
	public bool LockRotation;
	public bool LockScale;
	public bool KeepInBounds = true;
	public Transform target;
	RectTransform MyRectTransform;
	public float Minscale = 1;
	
	void Start()
	{
		map = GetComponentInParent<NewMinimap>();
		MyRectTransform = GetComponent<RectTransform>();
		
		// The blip's size is the target's local X and Z scale, so a target scaled 4 by 2 on the
		// ground gets a 4 by 2 rect.
		MyRectTransform.sizeDelta = new Vector2 (target.transform.localScale.x,target.transform.localScale.z);
	}
	/// <summary>
	/// Runs in LateUpdate so it reads the target after that frame's movement.
	/// </summary>
	void LateUpdate()
	{
		Vector2 pos = map.TransformPosition (target.position);
		
		MyRectTransform.localEulerAngles = map.TransformRotation(target.eulerAngles);
		
		MyRectTransform.localPosition =  pos;
	}
}
