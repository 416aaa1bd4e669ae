using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A music or sound toggle that opens showing the saved state, as SoundManager gives it.
/// </summary>
public class SoundToggle : MonoBehaviour
{
	public bool music;

	void OnEnable()
	{
		GetComponent<Toggle>().isOn = music ? SoundManager.Instance.musicEnabled : SoundManager.Instance.soundEnabled;
	}
}
