// Stand-ins for the ad SDKs (Chartboost and AppLovin): no ad service is reached. A cached interstitial
// can be shown once, and showing it prints a line.
using System;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation HomeScreen = new CBLocation();
    }

    public static class Chartboost
    {
        static bool cached;

        public static void cacheInterstitial(CBLocation location) => cached = true;
        public static bool hasInterstitial(CBLocation location) => cached;

        public static void showInterstitial(CBLocation location)
        {
            cached = false;
            Console.WriteLine("ad: Chartboost interstitial shown");
        }
    }
}

public static class AppLovin
{
    static bool preloaded;

    public static void PreloadInterstitial() => preloaded = true;
    public static bool HasPreloadedInterstitial() => preloaded;

    public static void ShowInterstitial()
    {
        preloaded = false;
        Console.WriteLine("ad: AppLovin interstitial shown");
    }
}
