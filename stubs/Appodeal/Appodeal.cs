// Stand-in for the Appodeal ad SDK (AppodealAds.Unity.Api.Appodeal). No ad service is reached:
// it keeps the listeners it is given; after initialize each requested type that is set to
// auto-cache counts as loaded; show of a loaded type reports it shown (and, for a rewarded video,
// finished with the amount rewardAmounts sets for its placement, else 0), then closed, and uses it
// up. Set noFill to say the network has no ads to fill.
using System;
using System.Collections.Generic;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;
        public const int REWARDED_VIDEO = 128;

        public enum LogLevel { None, Debug, Verbose }

        /// <summary>When true the network has no ads: nothing loads and isLoaded is false.</summary>
        public static bool noFill;

        /// <summary>The reward a finished video grants, per placement, as the network sets it.</summary>
        public static readonly Dictionary<string, double> rewardAmounts = new Dictionary<string, double>();

        // The three kinds of ad and the type bits that name each.
        private const int Interstitial = 0, Banner = 1, Rewarded = 2;
        private static readonly int[] kindMask = { INTERSTITIAL, BANNER | BANNER_BOTTOM, REWARDED_VIDEO };

        private static readonly bool[] autoCache = new bool[3];
        private static readonly bool[] loaded = new bool[3];
        private static LogLevel logLevel = LogLevel.None;
        private static IInterstitialAdListener interstitialListener;
        private static IBannerAdListener bannerListener;
        private static IRewardedVideoAdListener rewardedVideoListener;

        public static void initialize(string appKey, int adTypes)
        {
            for (int kind = 0; kind < 3; kind++)
            {
                loaded[kind] = false;
                if ((adTypes & kindMask[kind]) != 0 && autoCache[kind])
                    Load(kind);
            }
        }

        public static bool isLoaded(int adTypes)
        {
            if (noFill)
                return false;
            for (int kind = 0; kind < 3; kind++)
                if ((adTypes & kindMask[kind]) != 0 && loaded[kind])
                    return true;
            return false;
        }

        public static bool show(int adTypes)
        {
            return show(adTypes, "default");
        }

        public static bool show(int adTypes, string placement)
        {
            for (int kind = 0; kind < 3; kind++)
            {
                if ((adTypes & kindMask[kind]) == 0 || noFill || !loaded[kind])
                    continue;
                Log("show " + kind + " at " + placement);
                if (kind == Banner)
                {
                    // A banner stays on screen until hidden, and stays loaded.
                    if (bannerListener != null) bannerListener.onBannerShown();
                    return true;
                }
                loaded[kind] = false;
                if (kind == Interstitial)
                {
                    if (interstitialListener != null)
                    {
                        interstitialListener.onInterstitialShown();
                        interstitialListener.onInterstitialClosed();
                    }
                }
                else if (rewardedVideoListener != null)
                {
                    rewardedVideoListener.onRewardedVideoShown();
                    rewardAmounts.TryGetValue(placement, out double amount);
                    rewardedVideoListener.onRewardedVideoFinished(amount, "reward");
                    rewardedVideoListener.onRewardedVideoClosed(true);
                }
                if (autoCache[kind])
                    Load(kind);
                return true;
            }
            return false;
        }

        public static void hide(int adTypes)
        {
            Log("hide " + adTypes);
        }

        public static void setAutoCache(int adTypes, bool enabled)
        {
            for (int kind = 0; kind < 3; kind++)
                if ((adTypes & kindMask[kind]) != 0)
                    autoCache[kind] = enabled;
        }

        public static void onResume() { }

        public static void setSmartBanners(bool value) { }
        public static void setBannerBackground(bool value) { }
        public static void setBannerAnimation(bool value) { }
        public static void setTabletBanners(bool value) { }
        public static void setTesting(bool value) { }
        public static void setLogLevel(LogLevel level) { logLevel = level; }
        public static void setChildDirectedTreatment(bool value) { }
        public static void disableLocationPermissionCheck() { }
        public static void disableWriteExternalStoragePermissionCheck() { }
        public static void muteVideosIfCallsMuted(bool value) { }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { interstitialListener = listener; }
        public static void setBannerCallbacks(IBannerAdListener listener) { bannerListener = listener; }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedVideoListener = listener; }

        // Fills one kind of ad, or reports that the network had none.
        private static void Load(int kind)
        {
            loaded[kind] = !noFill;
            Log((noFill ? "no fill for " : "loaded ") + kind);
            if (kind == Interstitial && interstitialListener != null)
            {
                if (noFill) interstitialListener.onInterstitialFailedToLoad();
                else interstitialListener.onInterstitialLoaded(false);
            }
            else if (kind == Banner && bannerListener != null)
            {
                if (noFill) bannerListener.onBannerFailedToLoad();
                else bannerListener.onBannerLoaded(false);
            }
            else if (kind == Rewarded && rewardedVideoListener != null)
            {
                if (noFill) rewardedVideoListener.onRewardedVideoFailedToLoad();
                else rewardedVideoListener.onRewardedVideoLoaded(false);
            }
        }

        private static void Log(string message)
        {
            if (logLevel != LogLevel.None)
                Console.WriteLine("Appodeal: " + message);
        }
    }
}
