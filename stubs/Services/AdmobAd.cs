// Stand-in for the AdMob plugin's AdmobAd (the ad SDK is not available here): no ad is loaded or displayed. A smart
// banner spans the screen's width at AdMob's smart-banner height.
using UnityEngine;

public class AdmobAd {
	public enum BannerAdType { Smart_Banner }
	public enum AdLayout { Top, Bottom }

	static AdmobAd instance;

	public static AdmobAd Instance() { return instance ?? (instance = new AdmobAd()); }

	public void LoadInterstitialAd(bool testMode) { }
	public void ShowInterstitialAd() { }
	public void LoadBannerAd(BannerAdType type, AdLayout layout) { }
	public void ShowBannerAd() { }
	public void DestroyBannerAd() { }

	public Vector2 GetAdSizeInPixels(BannerAdType type) {
		return new Vector2(Screen.width, Screen.height > 720 ? 90f : Screen.height > 400 ? 50f : 32f);
	}
}
