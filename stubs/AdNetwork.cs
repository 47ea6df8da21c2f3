// Stand-in for the ad network's SDK, not the network: no ads are served here. A rewarded video is reported watched
// to the end at once, and whether the native ad shows is kept.
using System;

public static class AdNetwork {
	public static bool nativeAdShown;

	public static void ShowRewardedVideo(Action<bool> onClosed) {
		Console.WriteLine("ad network: rewarded video played to the end");
		onClosed(true);
	}

	public static void ShowNativeAd() {
		nativeAdShown = true;
		Console.WriteLine("ad network: native ad shown");
	}

	public static void HideNativeAd() {
		nativeAdShown = false;
		Console.WriteLine("ad network: native ad hidden");
	}
}
