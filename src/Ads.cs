/*
 * Passes ad calls to AdNetwork and, when a rewarded video is watched to the end, asks the menu to
 * grant cash.
 */
using UnityEngine;

public class Ads : MonoBehaviour {
	public GameMenu gameMenu;

	public void showVideoAd() {
		AdNetwork.ShowRewardedVideo(onVideoClosed);
	}

	void onVideoClosed(bool watchedToEnd) {
		if (watchedToEnd) {
			gameMenu.giveCash();
		}
	}

	public void showNativeAD() {
		AdNetwork.ShowNativeAd();
	}

	public void hideNativeAd() {
		AdNetwork.HideNativeAd();
	}
}
