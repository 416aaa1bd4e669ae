using UnityEngine;

/// <summary>
/// Keeps the shadow on the parent's yaw only, so it stays flat when the car tilts.
/// </summary>
public class CarShadow : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		transform.rotation = Quaternion.Euler(0f, transform.parent.rotation.eulerAngles.y,0);
	}
}
