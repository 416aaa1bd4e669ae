/*
 * A persistent singleton that always reports no rewarded video, and whose video and banner calls
 * do nothing, so showVideo never invokes its callback.
 */
using UnityEngine;
using System;

public class AddAppterManager : PersistentLocalSingleton<AddAppterManager>
{
	protected override void CustomStart(){}

	public bool hasRewardedVideo(){
		return false;
	}

	public void showVideo(Action onFinished){
	}

	public void showBanner(string bannerAlignment){
	}

	public void hideBanner(){
	}
}
