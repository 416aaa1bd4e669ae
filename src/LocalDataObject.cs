/*
 * Holds the configuration LocalDataManager builds from its worksheets: app and service
 * identifiers, ad pacing counts, ad codes, store currency packs, item prices, cross-promotion
 * entries and localization strings. Nested classes are Serializable and their arrays start empty,
 * so a worksheet that fails to load leaves empty arrays rather than null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LocalDataObject {

    [Serializable]
	public class AdCode{
		public string value1;
        public string value2;
	}

	[Serializable]
	public class ExternalLink{
		public string googlePlay;
		public string iTunes;

		/// <summary>
		/// Android gets the googlePlay link; every other platform gets iTunes.
		/// </summary>
		public string getCurrentLink{
			get{
				return Application.platform == RuntimePlatform.Android ? googlePlay : 
				iTunes;
			}
		}
	}

	[Serializable]
	public class CrossPromotionSettings
	{
		[Serializable]
		public class GameThumb
		{
			public string name;
			public string thumb;
			public ExternalLink link;
		}

		public GameThumb [] thumbs = new GameThumb []{

        };

		public ExternalLink localStoreLink = new ExternalLink ()
        {
            googlePlay = "https://play.google.com/store/apps/developer?id=ExampleStudio",
			iTunes = "https://itunes.apple.com/us/artist/examplestudio/id000000000"
        };
	}

	[Serializable]
	public class StoreSettings
	{
        [Serializable]
        public class GameCurrency
        {
            public int skuIndex;
            public int value;
        }
		/// <summary>
		/// Keys in the StoreSettings worksheet, other than the two pack keys, are passed to
		/// Utils.SetField as names of these fields.
		/// </summary>
		public int startCoins;
		public int startDiamonds;
        public int videoAdsRewardDiamonds;
		public string coinPrefix;
		public string diamondPrefix;
        public GameCurrency [] coinPacks = new GameCurrency []
        {

        };
        public GameCurrency [] diamondPacks = new GameCurrency []
        {
            
        };
    }

	[Serializable]
	public class LocalItemsSettings{
		[Serializable]
		public class ItemPrices
		{
			public string name;
			public int priceCoins;
			public int priceDiamonds;
		}

		public ItemPrices [] carSkinsPrices = new ItemPrices [] {

		};
	}

	public string appName;
	public string bundleId;
	public string company;
	public string googlePlayStoreBase64Key;
	public string appleId;

	public string googleAnalyticsId;
	public string facebookId;
	public string pushOneSignalAppID;		//One Signal
	public string googleProjectNumber;
	
	public int gameUpdateLevel;
	public int rateThisAppAfterTransitions;
	/// <summary>
	/// GlobalAdManager reads these two as the interstitial limits for its levels and restart
	/// placements, in that order.
	/// </summary>
	public int showInterstitialAfterContinue;
    public int showInterstitialAfterRestart;

	public AdCode chartboostAndroid;
	public AdCode chartboostiTunes;
	public AdCode unityAds;
	public CrossPromotionSettings crossPromotion = new CrossPromotionSettings ();

	public StoreSettings storeSettings = new StoreSettings ();
	public LocalItemsSettings localItemsSettings = new LocalItemsSettings ();

    /// <summary>
    /// A two-level string lookup that parseArrayDataToDictionary fills from the localization
    /// worksheet.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> localizationStrings = new Dictionary<string, Dictionary<string, string>>();

    public string getUnityAdsId {
		// value1 holds the Android code, and value2 the code for all other platforms.
		get { return Application.platform == RuntimePlatform.Android ? unityAds.value1 : unityAds.value2; }
	}
}
