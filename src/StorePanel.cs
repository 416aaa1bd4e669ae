/*
 * Fills a store table with one free video-ad diamond button followed by one button per configured
 * diamond pack, once local data has loaded. Each button's click passes its row index to
 * clickDiamondButton: row 0 plays a rewarded video and credits diamonds, and row i buys pack i-1.
 * Update keeps the free button's icon tied to ad availability.
 */
using UnityEngine.UI;
using UnityEngine;

public class StorePanel : MonoBehaviour {

    public float[] priceValues = new float[4] {0.99f, 4.99f, 9.99f, 24.99f};

	public UIDynamicTable buttonsDiamondsTable;

	public GameObject removeAdsLabel;

	// Use this for initialization
	void Start () {
		// initialize runs as the callback, so the table is only built after local data is
		// available.
		CustomUnitySingletonPersistent<LocalDataManager>.Instance.getLocalData (initialize);
	}

	private void initialize () {
		
		// One extra row for the free button; e.g. 3 packs give 4 rows.
		buttonsDiamondsTable.number = CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.storeSettings.diamondPacks.Length + 1;

		buttonsDiamondsTable.refresh ();
		for (int i = 0; i < buttonsDiamondsTable.elementsList.Count; i ++) {
            if (i == 0) {
                buttonsDiamondsTable.elementsList[0].GetComponent<ItemButtonStore>().setButton(CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.storeSettings.videoAdsRewardDiamonds + "x", "FREE", 0);
            } else {
				UM_InAppProduct product = SA_Singleton<UM_InAppPurchaseManager>.instance.GetProductById(PersistentLocalSingleton<StoreManager>.Instance.DiamondsPacksName + (i - 1));
				// Uses the store's localized price when the product reports an actual price;
				// otherwise the pack's skuIndex picks from priceValues, e.g. skuIndex 2 shows
				// "9.99 $".
				string price = product != null && !string.IsNullOrEmpty (product.ActualPrice) ? product.LocalizedPrice : priceValues[CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.storeSettings.diamondPacks[i - 1].skuIndex] + " $";
                buttonsDiamondsTable.elementsList[i].GetComponent<ItemButtonStore>().setButton(CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.storeSettings.diamondPacks[i - 1].value + "x", price, i);
            }
            // Copies i so each listener captures its own row index rather than the shared loop
            // variable.
            int index = i;
            buttonsDiamondsTable.elementsList[i].GetComponent<Button>().onClick.AddListener(delegate { clickDiamondButton(index); });
        }
    }

	void Update () {
        buttonsDiamondsTable.elementsList [0].GetComponent<ItemButtonStore> ().icon.index = CustomUnitySingletonPersistent<GlobalAdManager>.Instance.hasVideoAds ? 1 : 0;
		if (DataManager.Instance.persistentObject.analyticsUserType) {
			removeAdsLabel.SetActive (false);
		}
	}

    public void clickDiamondButton (int index) {
        if (index == 0) {
            CustomUnitySingletonPersistent<AnalyticsManager>.Instance.SendEventHit("HitGetDiamondFree", "HitGetDiamondFree", "HitGetDiamondFree", 1);
            CustomUnitySingletonPersistent<GlobalAdManager>.Instance.showVideoAds(delegate {
                print("Recieve reward!");
                CustomUnitySingletonPersistent<AnalyticsManager>.Instance.SendEventHit("GetDiamondFree", "GetDiamondFree", "GetDiamondFree", 1);
                // Diamonds are credited only inside the callback passed to showVideoAds.
                DataManager.Instance.persistentObject.diamonds += CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.storeSettings.videoAdsRewardDiamonds;
            }, GlobalAdManager.VideoAdsPlacement.getCoin);
        } else {
            PersistentLocalSingleton<StoreManager>.Instance.buyDiamondPack(index - 1, CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.storeSettings.diamondPacks[index - 1].value);
        }
    }

    public void resetTransactions () {
		SA_Singleton<UM_InAppPurchaseManager>.instance.RestorePurchases();
	}
}
