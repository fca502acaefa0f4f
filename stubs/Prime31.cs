// Stand-in for the Prime31 Android plugins (Google in-app billing and AdMob), not rebuilt: each
// call prints one line. requestInterstitial loads one ad, displayInterstitial shows and uses it up.
using System;

namespace Prime31
{
    public static class GoogleIAB
    {
        public static void init(string publicKey) => Console.WriteLine("GoogleIAB.init");
        public static void consumeProduct(string sku) => Console.WriteLine("GoogleIAB.consumeProduct " + sku);
    }

    public static class AdMobAndroid
    {
        internal static bool interstitialLoaded;

        public static void requestInterstitial(string adUnitId)
        {
            interstitialLoaded = true;
            Console.WriteLine("AdMobAndroid.requestInterstitial " + adUnitId);
        }

        public static bool isInterstitialReady()
        {
            Console.WriteLine("AdMobAndroid.isInterstitialReady " + interstitialLoaded);
            return interstitialLoaded;
        }

        public static void displayInterstitial()
        {
            Console.WriteLine("AdMobAndroid.displayInterstitial");
            interstitialLoaded = false;
        }

        public static void destroyBanner() => Console.WriteLine("AdMobAndroid.destroyBanner");
    }
}
