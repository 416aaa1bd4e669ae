/*
 * Declares a minimum velocity constant, a waiting flag and a CarCollider reference, with no
 * methods.
 */
using UnityEngine;

public class CarCollider : MonoBehaviour 
{
	private const float MIN_VELOCITY_VALUE = 2.0f;
	
	private bool isWaiting;
	
	private CarCollider carCollider;
}
