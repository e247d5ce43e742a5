// Stand-ins for the ad SDKs (Unity Ads, AdMob, Chartboost, LeadBolt): they show no ads; each call
// prints one line naming it.
using System;

namespace UnityEngine.Advertisements {
	public static class Advertisement {
		public static bool initialized;

		public static void Initialize(string gameId, bool testMode) {
			initialized = true;
			Console.WriteLine($"Advertisement.Initialize {gameId}");
		}

		/// <summary>
		/// Ready as soon as Initialize has run in this stub, whereas Unity Ads reports readiness
		/// only once an ad has loaded.
		/// </summary>
		public static bool isReady() {
			Console.WriteLine("Advertisement.isReady");
			return initialized;
		}

		public static void Show() => Console.WriteLine("Advertisement.Show");
	}
}

namespace Chartboost {
	public static class CBBinding {
		public static void init(string appId, string appSignature) => Console.WriteLine($"CBBinding.init {appId} {appSignature}");
		public static void showInterstitial(string location) => Console.WriteLine("CBBinding.showInterstitial " + location);
	}
}

public static class AdMob {
	public static void init(string interstitialId) => Console.WriteLine("AdMob.init " + interstitialId);
	public static void showInterstitial() => Console.WriteLine("AdMob.showInterstitial");
}

public static class LeadBoltWrapper {
	public static void init(string sectionId) => Console.WriteLine("LeadBoltWrapper.init " + sectionId);
	public static void LoadInterstitial() => Console.WriteLine("LeadBoltWrapper.LoadInterstitial");
}
