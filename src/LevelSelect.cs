/*
 * Shows a pack list, then that pack's levels. Choosing an active pack stores it in DataManager,
 * tweens the packs out and fills each level button with its unlock state and stars. Choosing an
 * active level stores its pack-local index and opens the garage. A locked level can be unlocked by
 * watching a video ad.
 */
using UnityEngine;

public class LevelSelect : MonoBehaviour
{

    public GameObject packsObject;
    public GameObject levelsObject;
    public UIDynamicTable packsTable;
    public UIDynamicTable levelsTable;

    /// <summary>
    /// Backed by DataManager.currentPack, which the level lookups below also read.
    /// </summary>
    int currentPack
    {
        get
        {
            return DataManager.Instance.currentPack;
        }
        set
        {
            DataManager.Instance.currentPack = value;
        }
    }

    void Start()
    {

    }

    void OnEnable()
    {
        // Each enable resets to the pack view with the levels hidden.
        Utils.setVisible(packsObject);
        levelsObject.SetActive(false);
        for (int i = 0; i < packsTable.elementsList.Count; i++)
        {
            packsTable.elementsList[i].GetComponent<PackButton>().setButton(i, DataManager.Instance.isPackActive(i), clickPack);
        }
    }

    public void clickPack(int index)
    {
        if (DataManager.Instance.isPackActive(index))
        {
            currentPack = index;
            // The level buttons are filled in the tween's completion callback, after the pack view
            // has been hidden.
            Utils.playTween(packsObject, false, (a) =>
            {
                packsObject.SetActive(false);
                Utils.playTween(levelsObject, true, null, true);
                for (int i = 0; i < levelsTable.elementsList.Count; i++)
                {
                    // The button index i is pack-local. Stars are read at getLevelNormal(i) for
                    // the current pack.
                    levelsTable.elementsList[i].GetComponent<LevelButton>().setButton(i, DataManager.Instance.isLevelActive(this.currentPack, i), DataManager.Instance.persistentObject.starsLevels[DataManager.Instance.getLevelNormal(i)], clickLevel);
                }
            }, true);
        }
    }

    public void clickLevel(int index)
    {
        if (DataManager.Instance.isLevelActive(this.currentPack, index))
        {
            // Stores the pack-local index, not the one from getLevelNormal.
            DataManager.Instance.currentLevel = index;
            CustomUnitySingleton<UserInterface>.Instance.changeScreen(ScreenName.Garage, null, null);
        }
        else
        {
            // With no video ad available, clicking a locked level does nothing.
            if (CustomUnitySingletonPersistent<GlobalAdManager>.Instance.hasVideoAds)
            {
				CustomUnitySingletonPersistent<GlobalAdManager>.Instance.showVideoAds(()=> {
					// The level unlocks only in the ad's callback, and then only this button is
					// redrawn.
					DataManager.Instance.unlockLevel(this.currentPack, index);
					levelsTable.elementsList[index].GetComponent<LevelButton>().updateButton(index, DataManager.Instance.isLevelActive(this.currentPack, index), DataManager.Instance.persistentObject.starsLevels[DataManager.Instance.getLevelNormal(index)]);
				},GlobalAdManager.VideoAdsPlacement.unlockLevel);
            }
        }
    }

    /// <summary>
    /// Reverses clickPack's tween: levels out, then packs in.
    /// </summary>
    public void backToPanels()
    {
        Utils.playTween(levelsObject, false, (a) =>
        {
            levelsObject.SetActive(false);
            Utils.playTween(packsObject, true, null, true);

        }, true);
    }
}
