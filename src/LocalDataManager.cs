/*
 * Loads the app's remote configuration from spreadsheet worksheets into a fresh LocalDataObject
 * and tells waiting components when loading has finished. Start calls getData, which queues six
 * worksheet requests through GoogleSpreadsheetUtils; each request has a parser callback that fills
 * one part of localData. Start then registers an end-of-load callback that sets isDataLoaded and
 * runs every action queued through getLocalData. mUpdate repeats the whole load with its own end
 * callback, which hands control to the caller's applyPrefab action.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LocalDataManager : CustomUnitySingletonPersistent<LocalDataManager>
{
	const string settingsGeneralWorksheetName = "GeneralSettings";
	const string adCodesWorksheetName = "AdCodes";
	const string storeSettingsWorksheetName = "StoreSettings";
	const string localPricesWorksheetName = "LocalPrices";
	const string crossPromotionWorksheetName = "CrossPromotion";
	const string localizationWorksheetName = "Localization";

    /// <summary>
    /// Credentials for the cross-promotion and localization worksheets; the other four worksheets
    /// use customSpreadsheetId and customSpreadsheetPass.
    /// </summary>
    const string globalSpreadsheetId = "YOUR_SPREADSHEET_ID";
    const string globalSpreadsheetPass = "YOUR_SPREADSHEET_PASSWORD";

	public string companyName;
	public string appName;
	public string bundleId;
	public string bundleVersion;
	public int bundleVersionCode;
	public string shortAppName;

	public string bundleCompanyName;

	public string customSpreadsheetId = string.Empty;
	public string customSpreadsheetPass = string.Empty;

	[HideInInspector]
	public List<string> localDataStrings;
	[HideInInspector]
	public LocalDataObject localData;

	internal bool isDataLoaded = false;

    public SystemLanguage language{
        get { return Application.systemLanguage; }
    }

	public string languageISOString{
		get { return LanguageHelper.Get2LetterISOCodeFromSystemLanguage (); }
	}

	/// <summary>
	/// Actions queued while loading, combined into one multicast delegate and cleared once run.
	/// </summary>
	internal Action endLoadedAction;
	/// <summary>
	/// Runs endLoad immediately when the data is already loaded; otherwise appends it, so Start's
	/// end callback runs it.
	/// </summary>
	public void getLocalData( Action endLoad ){
		if (isDataLoaded) {
			endLoad ();
		}
		else 
			endLoadedAction += endLoad;
	}

	void Start()
	{
		getData ();
		GoogleSpreadsheetUtils.onEndLoadData(this, delegate(GoogleSpreadsheetUtils.GetDataResult result) {
			print (result.status);
			isDataLoaded = true;
			if (endLoadedAction != null)
				endLoadedAction();
			// Cleared after use; from now on getLocalData runs each action directly because
			// isDataLoaded is true.
			endLoadedAction = null;
		});
	}

    /// <summary>
    /// Reloads all worksheets into a new LocalDataObject and calls applyPrefab when loading ends.
    /// isDataLoaded stays true, so getLocalData callers are not made to wait during the reload.
    /// </summary>
    public void mUpdate(Action applyPrefab)
    {
		print ("Update ...");
        localDataStrings.Clear();
        getData();
        GoogleSpreadsheetUtils.onEndLoadData(this, delegate (GoogleSpreadsheetUtils.GetDataResult result) {
			print (result.status);
            applyPrefab();
        });
    }

    private void getData()
    {
        // Each request gets the next index, 0 through 5, which is passed along to
        // GoogleSpreadsheetUtils.
        int i = 0;

        // Replaced before any request starts, so parsers write into the new object and fields a
        // worksheet does not set keep their defaults.
        localData = new LocalDataObject();
        GoogleSpreadsheetUtils.getDataFromSpreadsheet(this, i++, settingsGeneralWorksheetName, customSpreadsheetId, customSpreadsheetPass, delegate (GoogleSpreadsheetUtils.GetDataResult result)
        {
            GoogleSpreadsheetUtils.parseArrayDataToObject(localData, result.responseString);
        });
        GoogleSpreadsheetUtils.getDataFromSpreadsheet(this, i++, adCodesWorksheetName, customSpreadsheetId, customSpreadsheetPass, delegate (GoogleSpreadsheetUtils.GetDataResult result)
        {
            GoogleSpreadsheetUtils.parseArrayDataToAdCodes(localData, result.responseString);
        });
        GoogleSpreadsheetUtils.getDataFromSpreadsheet(this, i++, storeSettingsWorksheetName, customSpreadsheetId, customSpreadsheetPass, delegate (GoogleSpreadsheetUtils.GetDataResult result)
        {
            if (!string.IsNullOrEmpty(result.responseString))
            {
                try
                {
                    string jsonString = result.responseString;
                    // The response is a JSON array; wrapping it as the container property lets
                    // PopulateObject fill ContainerDataCollection.
                    jsonString = "{\"container\":" + jsonString + "}";
                    GoogleSpreadsheetUtils.ContainerDataCollection containerDataCollection = new GoogleSpreadsheetUtils.ContainerDataCollection();
                    Newtonsoft.Json.JsonConvert.PopulateObject(jsonString, containerDataCollection);
                    LocalDataObject.StoreSettings storeSettings = new LocalDataObject.StoreSettings();
                    List<LocalDataObject.StoreSettings.GameCurrency> diamondPacks = new List<LocalDataObject.StoreSettings.GameCurrency>();
                    List<LocalDataObject.StoreSettings.GameCurrency> coinPacks = new List<LocalDataObject.StoreSettings.GameCurrency>();
                    // Rows keyed diamondPacks or coinPacks become packs; for example, value1 "2"
                    // and value2 "500" give skuIndex 2 and value 500. Any other key is treated as
                    // the name of a StoreSettings field and set from value1.
                    foreach (GoogleSpreadsheetUtils.ContainerData item in containerDataCollection.container)
                    {
                        if (item.key == "diamondPacks")
                        {
                            diamondPacks.Add(new LocalDataObject.StoreSettings.GameCurrency() { skuIndex = int.Parse(item.value1), value = int.Parse(item.value2) });
                        }
                        else if (item.key == "coinPacks")
                        {
                            coinPacks.Add(new LocalDataObject.StoreSettings.GameCurrency() { skuIndex = int.Parse(item.value1), value = int.Parse(item.value2) });
                        }
                        else
                        {
                            Utils.SetField(storeSettings, item.key, item.value1);
                        }
                    }
                    storeSettings.diamondPacks = diamondPacks.ToArray();
                    storeSettings.coinPacks = coinPacks.ToArray();
                    // Assigned only after every row parses. A bad number or malformed JSON lands
                    // in the catch, and localData keeps its default StoreSettings.
                    localData.storeSettings = storeSettings;
                }
                catch
                {
                    Debug.Log("Data error: could not parse retrieved data as json.");
                }
            }
            else
            {
                Debug.Log("Null string data");
            }
        });
        GoogleSpreadsheetUtils.getDataFromSpreadsheet(this, i++, localPricesWorksheetName, customSpreadsheetId, customSpreadsheetPass, delegate (GoogleSpreadsheetUtils.GetDataResult result)
        {
            GoogleSpreadsheetUtils.parseArrayDataToItemPrices(ref localData.localItemsSettings.carSkinsPrices, result.responseString);
        });
        GoogleSpreadsheetUtils.getDataFromSpreadsheet(this, i++, crossPromotionWorksheetName, globalSpreadsheetId, globalSpreadsheetPass, delegate (GoogleSpreadsheetUtils.GetDataResult result)
        {
            GoogleSpreadsheetUtils.parseArrayDataToList(ref localData.crossPromotion.thumbs, result.responseString);
        });
        GoogleSpreadsheetUtils.getDataFromSpreadsheet(this, i, localizationWorksheetName, globalSpreadsheetId, globalSpreadsheetPass, delegate (GoogleSpreadsheetUtils.GetDataResult result)
        {
            GoogleSpreadsheetUtils.parseArrayDataToDictionary(localData.localizationStrings, result.responseString);
        });
    }
}
