// Stand-in for Stan's Assets (native dialogs, billing, notifications, Facebook and sharing): not
// rebuilt. A dialog prints itself and waits for the typed command "answer". Billing answers unpaid:
// a purchase finishes unsuccessful unless a test's own call accepts it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public object data;
	}
}

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T found;

	public static T instance
	{
		get
		{
			if (found == null)
			{
				found = FindObjectOfType<T>(true);
				if (found == null)
				{
					found = new GameObject(typeof(T).Name).AddComponent<T>();
					DontDestroyOnLoad(found);
				}
			}
			return found;
		}
	}
}

public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{
	public void EnableImmersiveMode() => Console.WriteLine("Android: immersive mode on");
}

public class UM_NotificationController : SA_Singleton<UM_NotificationController>
{
	public void CancelAllLocalNotifications() => Console.WriteLine("Notifications: local notifications cancelled");
}

public class IOSNativeSettings
{
	public static IOSNativeSettings Instance { get; } = new IOSNativeSettings();
	public string AppleId;
}

public enum AndroidDialogResult { YES, NO, RATED, REMIND, DECLINED, CLOSED }

public class AndroidMessage
{
	public Action OnComplete;

	public static AndroidMessage Create(string title, string message, string ok)
	{
		AndroidMessage msg = new AndroidMessage();
		StandIns.OpenDialog(title + ": " + message + " [" + ok + "]", answer => msg.OnComplete?.Invoke());
		return msg;
	}
}

public class AndroidDialog
{
	public Action<AndroidDialogResult> OnComplete;

	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		AndroidDialog dialog = new AndroidDialog();
		StandIns.OpenDialog(title + ": " + message + " [YES: " + yes + "] [NO: " + no + "]",
			answer => dialog.OnComplete?.Invoke(answer == "YES" ? AndroidDialogResult.YES : answer == "NO" ? AndroidDialogResult.NO : AndroidDialogResult.CLOSED));
		return dialog;
	}
}

public class AndroidRateUsPopUp
{
	public Action<AndroidDialogResult> OnComplete;

	public static AndroidRateUsPopUp Create(string title, string message, string url)
	{
		AndroidRateUsPopUp popup = new AndroidRateUsPopUp();
		StandIns.OpenDialog(title + ": " + message + " [RATED] [REMIND] [DECLINED]", answer =>
		{
			AndroidDialogResult result;
			if (!Enum.TryParse(answer, out result)) result = AndroidDialogResult.CLOSED;
			if (result == AndroidDialogResult.RATED) Application.OpenURL(url);
			popup.OnComplete?.Invoke(result);
		});
		return popup;
	}
}

public static class AndroidNativeUtility
{
	public static void ShowPreloader(string title, string message) => Console.WriteLine("[Preloader] " + title + ": " + message);
	public static void HidePreloader() => Console.WriteLine("[Preloader] hidden");
}

public class UM_InAppProduct
{
	public string id, IOSId, AndroidId;
	public bool IsConsumable;
	public string ActualPrice, LocalizedPrice, CurrencyCode;
}

public class UltimateMobileSettings
{
	public static UltimateMobileSettings Instance { get; } = new UltimateMobileSettings();
	public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();
	public void AddProduct(UM_InAppProduct product) => InAppProducts.Add(product);
}

public class UM_PurchaseResult
{
	public bool isSuccess;
	public UM_InAppProduct product;
}

public class UM_BillingConnectionResult
{
	public bool isSuccess;
}

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
	public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;
	static readonly Dictionary<string, Action<CEvent>> listeners = new Dictionary<string, Action<CEvent>>();
	static string acceptedPrice, acceptedCurrency;

	public void addEventListener(string eventName, Action<CEvent> handler)
	{
		listeners.TryGetValue(eventName, out Action<CEvent> all);
		listeners[eventName] = all + handler;
	}

	internal static void Dispatch(string eventName, object data)
	{
		if (listeners.TryGetValue(eventName, out Action<CEvent> all)) all?.Invoke(new CEvent { data = data });
	}

	public UM_InAppProduct GetProductById(string id) => UltimateMobileSettings.Instance.InAppProducts.Find(p => p.id == id);

	/// <summary>
	/// For tests only: the next purchase is paid at this price, as the store would report it.
	/// </summary>
	public static void AcceptNextPurchaseForTest(string price, string currencyCode)
	{
		acceptedPrice = price;
		acceptedCurrency = currencyCode;
	}

	public void Purchase(string sku)
	{
		UM_InAppProduct product = GetProductById(sku) ?? new UM_InAppProduct { id = sku };
		UM_PurchaseResult result = new UM_PurchaseResult { product = product, isSuccess = acceptedPrice != null };
		if (result.isSuccess)
		{
			product.ActualPrice = acceptedPrice;
			product.CurrencyCode = acceptedCurrency;
		}
		acceptedPrice = null;
		Console.WriteLine("Billing: purchase of " + sku + (result.isSuccess ? " paid" : " not paid"));
		OnPurchaseFlowFinishedAction?.Invoke(result);
		Dispatch("on_purchase_flow_finished", result);
	}

	public void RestorePurchases() => Console.WriteLine("Billing: nothing to restore, no purchase was paid");

	internal static void ResetStandIn()
	{
		listeners.Clear();
		acceptedPrice = null;
		OnPurchaseFlowFinishedAction = null;
	}
}

public class AndroidInAppPurchaseManager
{
	public static AndroidInAppPurchaseManager instance { get; } = new AndroidInAppPurchaseManager();
	public void addProduct(string sku) => Console.WriteLine("Billing: product " + sku);

	public void loadStore(string base64Key)
	{
		bool connected = !string.IsNullOrEmpty(base64Key);
		Console.WriteLine("Billing: store " + (connected ? "connected" : "not connected, no licence key"));
		UM_InAppPurchaseManager.Dispatch("on_billing_connect_finished", new UM_BillingConnectionResult { isSuccess = connected });
	}
}

public class IOSInAppPurchaseManager
{
	public static IOSInAppPurchaseManager Instance { get; } = new IOSInAppPurchaseManager();
	public void addProductId(string sku) => Console.WriteLine("Billing: product " + sku);

	public void loadStore()
	{
		Console.WriteLine("Billing: store connected");
		UM_InAppPurchaseManager.Dispatch("on_billing_connect_finished", new UM_BillingConnectionResult { isSuccess = true });
	}
}

// Facebook sign-in is a stand-in: Login opens a dialog, and "answer YES" signs in.
public class SPFacebook : SA_Singleton<SPFacebook>
{
	public event Action OnInitCompleteAction;
	public event Action<bool> OnFocusChangedAction;
	public event Action<FBResult> OnAuthCompleteAction;
	public bool IsInited { get; private set; }
	public bool IsLoggedIn { get; private set; }

	public void Init()
	{
		IsInited = !string.IsNullOrEmpty(FBSettings.Instance.AppIds?[0]);
		Console.WriteLine("Facebook: " + (IsInited ? "initialised" : "no app id, not initialised"));
		if (IsInited) OnInitCompleteAction?.Invoke();
	}

	public void Login()
	{
		StandIns.OpenDialog("Facebook: sign in? [YES] [NO]", answer =>
		{
			IsLoggedIn = answer == "YES";
			OnAuthCompleteAction?.Invoke(new FBResult(IsLoggedIn ? "" : "cancelled"));
		});
	}
}

public static class SPShareUtility
{
	public static void TwitterShare(string message) => Console.WriteLine("Twitter share: " + message);
}
