/*
 * Stands in for an ad service with every ad switched off: the show, cache and readiness queries
 * all return false, and the registration, initialisation and rewarded-video calls have empty
 * bodies, so nothing ever invokes OnRewardedVideoFinish.
 */
using System;

public class AdHelper  {

	public const bool DebugAdsOff = true;
	public static Action OnRewardedVideoFinish;
	public AdHelper () {
		
	}

	public static void RegisterEventHandlers() {
	}

	public static void DeregisterEventHandlers() {
	}
		
	public static void InitialiseAds() {
		if (!GlobalSettings.Purchased_NoAds) {
		}
	}
		
	public static void ShowRewardedVideo() {
	}

	public static bool IsRewardedVideoReady() {
		return false;
	}
		
	public static bool ShowSupersonicInterstitial() {
		return false;
	}		

	public static bool SupersonicShowRewardedVideo() {
		return false;
	}

	public static bool SupersonicCacheAvailable(bool isInterstitial) {
		return false;
	}

	public static string SupersonicAppkey = "Beep Boop";

	
}
