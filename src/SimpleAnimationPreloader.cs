/*
 * Chains three steps, each started from the previous step's callback: the frame animation, a tween
 * on that animation's object, then navigation to GameScene.
 */
using UnityEngine;

public class SimpleAnimationPreloader : MonoBehaviour
{
	public FramesAnimationUI animationObject;

	void Start()
	{
		animationObject.play ( true , () => {
			Utils.playTween (this.animationObject.gameObject, true, delegate(GameObject a) {
				CustomUnitySingletonPersistent<TransitionManager>.Instance.navigateToScene("GameScene");
			}, true, -1f); 
		});
	}
}
