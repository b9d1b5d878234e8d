// Stand-in for the ad service (banner and interstitial ads; an outside service that cannot be had here):
// it logs what it was asked, counts it, and shows nothing.
using UnityEngine;

public class AdsControl
{
	private static AdsControl _instance;

	public static AdsControl Instance
	{
		get { return _instance ?? (_instance = new AdsControl()); }
	}

	public int BannerShown { get; private set; }
	public int InterstitialShown { get; private set; }
	public bool IsBannerVisible { get; private set; }

	public void ShowBanner()
	{
		BannerShown++;
		IsBannerVisible = true;
		Debug.Log("AdsControl (stand-in): ShowBanner (offline, no ad)");
	}

	public void HideBanner()
	{
		IsBannerVisible = false;
		Debug.Log("AdsControl (stand-in): HideBanner");
	}

	public void ShowInterstitialAd()
	{
		InterstitialShown++;
		Debug.Log("AdsControl (stand-in): ShowInterstitialAd (offline, no ad)");
	}
}
