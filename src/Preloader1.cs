/*
 * Plays the logo's intro tween, and when it finishes loads "GameScene" through the transition
 * manager.
 */
using UnityEngine;

public class Preloader1 : MonoBehaviour {

	public GameObject logo;
	// Use this for initialization
	void Start () {
		Utils.playTween(logo,true,(a)=> {
			CustomUnitySingletonPersistent<TransitionManager>.Instance.navigateToScene("GameScene");
		},true);
	}
}
