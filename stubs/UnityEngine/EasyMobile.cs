// Stand-in for the EasyMobile plug-in: the store's rating dialog (prints its texts), the ad network
// (shows nothing, records the banner and the interstitials, reports each rewarded video as watched)
// and the app store (three subscriptions with prices; it answers unpaid: a purchase never completes
// and nothing is owned, unless a test's own call to CompleteNextPurchase says otherwise; what is owned
// is kept in a file in the player's data folder, as the device's store account keeps it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace EasyMobile
{
    public class RatingDialogContent
    {
        public static RatingDialogContent Default = new RatingDialogContent();

        public string Title, Message, LowRatingMessage, HighRatingMessage, PostponeButtonText, RefuseButtonText,
            RateButtonText, CancelButtonText, FeedbackButtonText;
    }

    public static class StoreReview
    {
        public static void RequestRating()
        {
            var c = RatingDialogContent.Default;
            Engine.Print($"[Rating] {c.Title} | {c.Message} | {c.LowRatingMessage} | {c.HighRatingMessage} | " +
                $"[{c.PostponeButtonText}] [{c.RefuseButtonText}] [{c.RateButtonText}] [{c.CancelButtonText}] [{c.FeedbackButtonText}]");
        }
    }

    public static class Advertising
    {
        public static bool IsBannerShown { get; private set; }
        public static int InterstitialsShown { get; private set; }
        public static bool IsAdRemoved { get; private set; }
        public static event Action RewardedAdCompleted;

        internal static void Reset()
        {
            IsBannerShown = IsAdRemoved = false;
            InterstitialsShown = 0;
            RewardedAdCompleted = null;
        }

        public static void ShowBannerAd()
        {
            if (IsAdRemoved) return;
            IsBannerShown = true;
            Engine.Print("[Ads] banner shown");
        }

        public static void ShowInterstitialAd()
        {
            if (IsAdRemoved) return;
            InterstitialsShown++;
            Engine.Print("[Ads] interstitial shown");
        }

        public static void ShowRewardedAd()
        {
            Engine.Print("[Ads] rewarded video watched");
            RewardedAdCompleted?.Invoke();
        }

        /// <summary>Destroys the banner and stops banners and interstitials for good.</summary>
        public static void RemoveAds()
        {
            IsAdRemoved = true;
            IsBannerShown = false;
            Engine.Print("[Ads] ads removed");
        }
    }

    public static class InAppPurchasing
    {
        static readonly Dictionary<string, string> prices = new Dictionary<string, string> {
            ["premium_weekly"] = "$1.99", ["premium_monthly"] = "$4.99", ["premium_yearly"] = "$29.99"
        };
        static HashSet<string> owned;
        static bool completeNext;
        static string OwnedFile => Path.Combine(Engine.dataPath, "store_owned.json");

        public static event Action<string> PurchaseCompleted;
        public static event Action<string, string> PurchaseFailed;

        internal static void Reset()
        {
            owned = File.Exists(OwnedFile) ? JsonSerializer.Deserialize<HashSet<string>>(File.ReadAllText(OwnedFile)) : new HashSet<string>();
            completeNext = false;
            PurchaseCompleted = null;
            PurchaseFailed = null;
        }

        public static string GetLocalizedPrice(string productName) => prices.TryGetValue(productName, out var price) ? price : "";

        public static bool IsProductOwned(string productName) => owned.Contains(productName);

        public static void Purchase(string productName)
        {
            if (completeNext && prices.ContainsKey(productName)) {
                completeNext = false;
                owned.Add(productName);
                File.WriteAllText(OwnedFile, JsonSerializer.Serialize(owned));
                Engine.Print("[Store] purchased " + productName);
                PurchaseCompleted?.Invoke(productName);
            } else {
                Engine.Print("[Store] purchase of " + productName + " not completed: unpaid");
                PurchaseFailed?.Invoke(productName, "unpaid");
            }
        }

        /// <summary>For tests only: the next purchase completes. The host has no command that calls this.</summary>
        public static void CompleteNextPurchase() => completeNext = true;
    }
}
