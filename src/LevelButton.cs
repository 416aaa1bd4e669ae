/*
 * Fills one level button: a two-digit title, locked or free visuals, star toggles and labels for
 * the level's track, direction, mode, laps and opponents. Every frame it shows the unlock button
 * only while video ads are available.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {

	public Text title;
	public GameObject[] locked;
	public GameObject[] free;
	public UIDynamicTable stars;
	public GameObject unlockButton;
	public Text trackIndexLabel, directionalLabel, modeLabel, lapsLabel, opponentsLabel;

	public void setButton(int index, bool isFree, int starsNumber, System.Action<int> clickAction) {
		updateButton(index,isFree,starsNumber);
		// The old listeners are cleared because the same button is set up again for each pack. The
		// lambda captures this index.
		GetComponent<Button>().onClick.RemoveAllListeners();
		GetComponent<Button>().onClick.AddListener(()=> {
			clickAction(index);
		});
	}

	public void updateButton(int index, bool isFree, int starsNumber) {
		// Shows one-based, zero-padded numbers. Index 4 becomes "05".
		title.text = (index+1).ToString("00");
		Utils.SetActive(locked,!isFree);
		if (!isFree) {
			title.gameObject.SetActive(false);
		}
		Utils.SetActive(free,isFree);
		if (isFree) {
			title.gameObject.SetActive(true);
		}         
		// Turns on the first starsNumber toggles. With 2 stars and three toggles: on, on, off.
		for(int i = 0; i < stars.elementsList.Count; i++) {
			stars.elementsList[i].GetComponent<CustomToggleElements>().value = (i < starsNumber);           
		}

		// index is pack-local; LevelArray is read at the current pack's level. Track numbers are shown
		// one-based.
		trackIndexLabel.text = (CustomUnitySingleton<LevelContainer>.Instance.LevelArray[DataManager.Instance.getLevelNormal(index)].trackIndex + 1).ToString();
		directionalLabel.text  = CustomUnitySingleton<LevelContainer>.Instance.LevelArray[DataManager.Instance.getLevelNormal(index)].direction.ToString();
		modeLabel.text = CustomUnitySingleton<LevelContainer>.Instance.LevelArray[DataManager.Instance.getLevelNormal(index)].raceType.ToString();
		lapsLabel.text = CustomUnitySingleton<LevelContainer>.Instance.LevelArray[DataManager.Instance.getLevelNormal(index)].numberOfLaps.ToString();
		opponentsLabel.text = CustomUnitySingleton<LevelContainer>.Instance.LevelArray[DataManager.Instance.getLevelNormal(index)].numberOfOpponents.ToString();
	}

	void Update() {
		// SetActive is called only when the ad availability differs from the button's current
		// state.
		if (CustomUnitySingletonPersistent<GlobalAdManager>.Instance.hasVideoAds != unlockButton.activeSelf) {
			unlockButton.SetActive(CustomUnitySingletonPersistent<GlobalAdManager>.Instance.hasVideoAds);
		}
	}
}
