// Stand-in for the AdMob plugin's AdmobAd (the ad SDK is not available here): keeps which ads are loaded and
// shown; nothing is displayed. A smart banner spans the screen's width at AdMob's smart-banner height.
using UnityEngine;

public class AdmobAd {
	public enum BannerAdType { Smart_Banner }
	public enum AdLayout { Top, Bottom }

	static AdmobAd instance;
	public bool interstitialLoaded, bannerLoaded, bannerShown;
	public int interstitialsShown;
	public AdLayout bannerLayout;

	public static AdmobAd Instance() { return instance ?? (instance = new AdmobAd()); }

	public void LoadInterstitialAd(bool testMode) { interstitialLoaded = true; }
	public void ShowInterstitialAd() { if (interstitialLoaded) { interstitialsShown++; interstitialLoaded = false; } }
	public void LoadBannerAd(BannerAdType type, AdLayout layout) { bannerLoaded = true; bannerLayout = layout; }
	public void ShowBannerAd() { bannerShown = bannerLoaded; }
	public void DestroyBannerAd() { bannerLoaded = bannerShown = false; }

	public Vector2 GetAdSizeInPixels(BannerAdType type) {
		return new Vector2(Screen.width, Screen.height > 720 ? 90f : Screen.height > 400 ? 50f : 32f);
	}
}
