/*
 * Builds the in-app product list from local store settings and connects to the platform store.
 * CustomStart clears the shared product list and registers one consumable SKU for each coin pack
 * and each diamond pack. It then adds the purchase and billing listeners and calls Init, which
 * hands every registered id to the Android or iOS purchase manager and loads the store.
 * buyDiamondPack starts a purchase that a one-shot callback settles. In the editor the product
 * list is cleared on quit or pause.
 */
using System;
using UnityEngine;
using UnionAssets.FLE;

public class StoreManager : PersistentLocalSingleton<StoreManager>
{

    #region Members

    /// <summary>
    /// The SKU prefix is the bundle id followed by the configured coin prefix, and CustomStart
    /// appends the pack index. For example, the third coin pack gets the prefix plus "2".
    /// </summary>
    public String CoinsPacksName
    {
        get
        {
            return CustomUnitySingletonPersistent<LocalDataManager>.Instance.bundleId +
                CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.storeSettings.coinPrefix;
        }
    }

    public String DiamondsPacksName
    {
        get
        {
            return CustomUnitySingletonPersistent<LocalDataManager>.Instance.bundleId +
                CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.storeSettings.diamondPrefix;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Registers the product under the same SKU for the generic, iOS and Android ids. Init only
    /// forwards products added before it runs.
    /// </summary>
    public void addProduct(string SKU, bool isConsumable = true)
    {
        UM_InAppProduct product = new UM_InAppProduct();
        product.id = SKU;
        product.IOSId = SKU;
        product.AndroidId = SKU;
        product.IsConsumable = isConsumable;
        UltimateMobileSettings.Instance.AddProduct(product);
    }

    /// <summary>
    /// On Android, AndroidId is passed to loadStore, and CustomStart supplies the Google Play
    /// base64 key for it. On any platform other than Android or iPhone, nothing is loaded.
    /// </summary>
    public void Init(String AndroidId)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                foreach(UM_InAppProduct product in UltimateMobileSettings.Instance.InAppProducts)
                    AndroidInAppPurchaseManager.instance.addProduct(product.AndroidId);
                AndroidInAppPurchaseManager.instance.loadStore(AndroidId);
                break;
            case RuntimePlatform.IPhonePlayer:
                foreach(UM_InAppProduct product in UltimateMobileSettings.Instance.InAppProducts)
                    IOSInAppPurchaseManager.Instance.addProductId(product.IOSId);
                IOSInAppPurchaseManager.Instance.loadStore();
                break;
        }
    }

    protected override void CustomStart()
    {
        // Clearing first keeps SKUs left from an earlier start from being registered twice in the
        // shared settings list.
        removeAllProducts();
        for (int i = 0; i < CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.storeSettings.coinPacks.Length; i++)
        {
            addProduct(CoinsPacksName + i);
        }

        for (int i = 0; i < CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.storeSettings.diamondPacks.Length; i++)
        {
            addProduct(DiamondsPacksName + i);
        }

        // The listeners are attached before Init, so the billing connection result reaches
        // OnConnectFinished.
        UM_InAppPurchaseManager.instance.addEventListener("on_purchase_flow_finished", OnPurchaseFinished);
        UM_InAppPurchaseManager.instance.addEventListener("on_billing_connect_finished", OnConnectFinished);
        Init(CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.googlePlayStoreBase64Key); 
    }

    private void removeAllProducts()
    {
        UltimateMobileSettings.Instance.InAppProducts.Clear();
   }

    private void OnPurchaseFinished(CEvent e)
    {
    }

    private void OnConnectFinished(CEvent e)
    {
        // Only whether the billing connection succeeded is logged.
        UM_BillingConnectionResult res = e.data as UM_BillingConnectionResult;
        print("UM_BillingConnectionResult : " + res.isSuccess);
    }

    public void buyDiamondPack(int index, int value)
    {
        CustomUnitySingletonPersistent<AnalyticsManager>.Instance.SendEventHit("HitPurchaseHitDiamonds", 
            "HitPurchaseHitDiamonds" + value, "HitPurchaseHitDiamonds" + value, 1);
        Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction = null;
        // The callback unsubscribes itself on its first call, so a later purchase does not run it
        // again. On success it credits value diamonds and turns off ads.
        OnPurchaseFlowFinishedAction = (result) =>
        {
            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;
            if (result.isSuccess)
            {
                Debug.Log("Product " + result.product.id + " purchase Success");
                UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;
                // The transaction is recorded from the product's price string, parsed as a
                // decimal, and its currency code.
                CustomUnitySingletonPersistent<AnalyticsManager>.Instance.Transaction("PurchaseCoins",
                    decimal.Parse(result.product.ActualPrice), result.product.CurrencyCode);
                DataManager.Instance.persistentObject.diamonds += value;
                DataManager.Instance.onPurchase();
                DataManager.Instance.persistentObject.isShowingAds = false;
            }
            else
            {
                Debug.Log("Product " + result.product.id + " purchase Failed");
            }
            // The interface is told the outcome on both success and failure.
            UserInterface.Instance.completeTransaction(result.isSuccess);
        };
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
        // Index picks the SKU and value is the amount credited. For example, index 0 with value
        // 100 buys the diamond prefix plus "0" and adds 100 diamonds.
        UM_InAppPurchaseManager.instance.Purchase(DiamondsPacksName + index);
    }

    private void OnApplicationQuit()
    {
        // In the editor, the products are removed on quit and when the app is paused, but not when
        // it resumes.
        if (Application.isEditor)
        {
            removeAllProducts();
        }
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            if (Application.isEditor)
            {
                removeAllProducts();
            }
        }
    }
    #endregion
}
