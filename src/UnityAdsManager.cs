using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : PersistentLocalSingleton<UnityAdsManager>
{
	protected override void CustomStart()
	{
		Advertisement.Initialize(CustomUnitySingletonPersistent<LocalDataManager>.Instance.localData.getUnityAdsId);
	}

	public bool isReady
	{
		get { return Advertisement.IsReady(); }
	}

	public void ShowAds(Action onFinished, Action onSkipped, Action onFailed)
	{
		Advertisement.Show(new ShowOptions { resultCallback = (ShowResult result) => {
			Action callback = result == ShowResult.Finished ? onFinished : result == ShowResult.Skipped ? onSkipped : onFailed;
			if (callback != null)
				callback();
		}});
	}
}
