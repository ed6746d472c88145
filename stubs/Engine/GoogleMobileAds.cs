// Stand-in for Google Mobile Ads (GoogleMobileAds.Api), an ad service that cannot be had here: an ad loads at
// once, showing it prints a line and uses it up, and the rewarded video pays the stand-in's own reward.
using System;

namespace GoogleMobileAds.Api {
	public class AdRequest { }

	public class Reward : EventArgs {
		public string Type;
		public double Amount;
	}

	public class RewardBasedVideoAd {
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
		public event EventHandler<Reward> OnAdRewarded;
		bool loaded;

		public void LoadAd(AdRequest request, string adUnitId) { loaded = true; }
		public bool IsLoaded() => loaded;

		public void Show() {
			loaded = false;
			Console.WriteLine("[ad] rewarded video shown");
			OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 100 });
		}
	}

	public class InterstitialAd {
		bool loaded;

		public InterstitialAd(string adUnitId) { }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() => loaded;

		public void Show() {
			loaded = false;
			Console.WriteLine("[ad] interstitial shown");
		}
	}
}
