// Stand-in for Prime31's AdMob and Google billing plug-ins: ad and billing services that can't be
// had here. Ads print what they would show. Billing reports ready; a purchase answers unpaid, and
// only a test's own call to answer_paid raises a paid purchase.
using System;

namespace Prime31
{
	public enum AdMobAndroidAd { BANNER, IAB_LEADERBOARD }

	public enum AdMobAdPlacement { BOTTOM_CENTER }

	public static class AdMobAndroid
	{
		static bool interstitial;

		public static void requestInterstitial(string adUnitId) { interstitial = true; }

		public static bool isInterstitialReady() { return interstitial; }

		public static void displayInterstitial() { interstitial = false; Console.WriteLine("ad: interstitial"); }

		public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement) { Console.WriteLine("ad: banner " + type + " " + placement); }

		public static void destroyBanner() { Console.WriteLine("ad: banner removed"); }

		public static void refreshAd() { Console.WriteLine("ad: refreshed"); }
	}

	public static class GoogleIAB
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> purchaseSucceededEvent;

		public static void init(string publicKey) { billingSupportedEvent?.Invoke(); }

		public static void purchaseProduct(string sku) { Console.WriteLine("purchase " + sku + ": unpaid"); }

		public static void consumeProduct(string sku) { Console.WriteLine("consumed " + sku); }

		/// <summary>For tests only: the store answers that sku was paid.</summary>
		public static void answer_paid(string sku) { purchaseSucceededEvent?.Invoke(sku); }
	}
}
