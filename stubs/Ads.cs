// Stand-in for the ad networks (AdMob and Unity Ads): nothing is shown. A rewarded ad is loaded and
// watched to the end unless a test's own call says otherwise (RewardedLoaded, SkipRewarded).
using System;
using UnityEngine;

namespace Ads
{
    public class AdNetwork
    {
        public static readonly AdNetwork AdMob = new AdNetwork("AdMob");
        public static readonly AdNetwork UnityAds = new AdNetwork("UnityAds");

        /// <summary>Host controls: whether a rewarded ad is loaded, and whether the player skips it.</summary>
        public static bool RewardedLoaded = true;
        public static bool SkipRewarded;

        public readonly string name;
        public int interstitialsShown;

        AdNetwork(string name) { this.name = name; }

        public bool IsRewardedLoaded() => RewardedLoaded;

        public void ShowInterstitial()
        {
            interstitialsShown++;
            Debug.Log(name + ": interstitial shown");
        }

        /// <summary>Shows a rewarded ad; in a later frame onClosed learns whether it was watched to the end.</summary>
        public void ShowRewarded(Action<bool> onClosed)
        {
            bool watched = RewardedLoaded && !SkipRewarded;
            Debug.Log(name + ": rewarded ad " + (watched ? "watched" : "not watched"));
            Engine.Post(() => onClosed(watched));
        }

        internal static void Reset()
        {
            RewardedLoaded = true;
            SkipRewarded = false;
            AdMob.interstitialsShown = 0;
            UnityAds.interstitialsShown = 0;
        }
    }
}
