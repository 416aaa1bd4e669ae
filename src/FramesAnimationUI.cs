using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays its frames on its Image, once and then calling back, or in a loop.
/// </summary>
public class FramesAnimationUI : MonoBehaviour
{
	public Sprite[] frames;
	public float framesPerSecond = 24;

	bool playing;
	bool playOnce;
	float elapsed;
	Action onComplete;

	public void play(bool once, Action onEnd)
	{
		playOnce = once;
		onComplete = onEnd;
		elapsed = 0;
		playing = true;
	}

	void Update()
	{
		if (!playing)
			return;
		int frame = (int)(elapsed * framesPerSecond);
		elapsed += Time.unscaledDeltaTime;
		if (playOnce && frame >= frames.Length)
		{
			playing = false;
			if (onComplete != null)
				onComplete();
			return;
		}
		GetComponent<Image>().sprite = frames[frame % frames.Length];
	}
}
