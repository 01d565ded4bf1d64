// Stand-in for the Appodeal ad SDK: no network. Once an ad type is initialized and has a listener,
// show() answers true and "plays" the video: Shown, Finished and Closed reach the listener on a
// later frame, pumped by a hidden GameObject. While failLoading is set, no video loads: show() answers
// false and the listener hears FailedToLoad on a later frame.
using System.Collections.Generic;
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int SKIPPABLE_VIDEO = 2;
        public const int NON_SKIPPABLE_VIDEO = 128;
        public const int REWARDED_VIDEO = 256;

        private const int RewardAmount = 1;
        private const string RewardName = "reward";

        private class PendingAd
        {
            public int adType;
            public int shownFrame;
            public bool failed;
        }

        private static int initializedTypes;
        private static ISkippableVideoAdListener skippableListener;
        private static INonSkippableVideoAdListener nonSkippableListener;
        private static IRewardedVideoAdListener rewardedListener;
        private static readonly List<PendingAd> pending = new List<PendingAd>();
        private static AppodealCallbackPump pump;

        // Host side: no video can be loaded (no network, no fill).
        public static bool failLoading;

        public static void initialize(string appKey, int adTypes)
        {
            initializedTypes |= adTypes;
        }

        // Nothing here asks for the location permission anyway.
        public static void disableLocationPermissionCheck()
        {
        }

        public static void setSkippableVideoCallbacks(ISkippableVideoAdListener listener)
        {
            skippableListener = listener;
        }

        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener)
        {
            nonSkippableListener = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedListener = listener;
        }

        // Shows one video of the first requested type (rewarded, non-skippable, skippable) that is
        // initialized and has a listener; false when there is none.
        public static bool show(int adTypes)
        {
            int adType = 0;
            if (CanShow(adTypes, REWARDED_VIDEO, rewardedListener != null))
            {
                adType = REWARDED_VIDEO;
            }
            else if (CanShow(adTypes, NON_SKIPPABLE_VIDEO, nonSkippableListener != null))
            {
                adType = NON_SKIPPABLE_VIDEO;
            }
            else if (CanShow(adTypes, SKIPPABLE_VIDEO, skippableListener != null))
            {
                adType = SKIPPABLE_VIDEO;
            }
            if (adType == 0)
            {
                return false;
            }

            pending.Add(new PendingAd { adType = adType, shownFrame = Time.frameCount, failed = failLoading });
            if (pump == null)
            {
                GameObject go = new GameObject("AppodealCallbackPump");
                pump = go.AddComponent<AppodealCallbackPump>();
                Object.DontDestroyOnLoad(go);
            }
            return !failLoading;
        }

        // Forgets initialization, listeners and videos not yet delivered.
        public static void Reset()
        {
            initializedTypes = 0;
            skippableListener = null;
            nonSkippableListener = null;
            rewardedListener = null;
            failLoading = false;
            pending.Clear();
            if (pump != null)
            {
                Object.Destroy(pump.gameObject);
            }
            pump = null;
        }

        private static bool CanShow(int requested, int adType, bool hasListener)
        {
            return (requested & adType) != 0 && (initializedTypes & adType) != 0 && hasListener;
        }

        // Delivers the videos shown before the current frame to the listener of their type.
        internal static void DeliverPending()
        {
            List<PendingAd> due = pending.FindAll(ad => ad.shownFrame < Time.frameCount);
            pending.RemoveAll(ad => ad.shownFrame < Time.frameCount);
            foreach (PendingAd ad in due)
            {
                if (ad.failed)
                {
                    if (ad.adType == REWARDED_VIDEO && rewardedListener != null) rewardedListener.onRewardedVideoFailedToLoad();
                    else if (ad.adType == NON_SKIPPABLE_VIDEO && nonSkippableListener != null) nonSkippableListener.onNonSkippableVideoFailedToLoad();
                    else if (ad.adType == SKIPPABLE_VIDEO && skippableListener != null) skippableListener.onSkippableVideoFailedToLoad();
                }
                else if (ad.adType == REWARDED_VIDEO && rewardedListener != null)
                {
                    rewardedListener.onRewardedVideoShown();
                    rewardedListener.onRewardedVideoFinished(RewardAmount, RewardName);
                    rewardedListener.onRewardedVideoClosed();
                }
                else if (ad.adType == NON_SKIPPABLE_VIDEO && nonSkippableListener != null)
                {
                    nonSkippableListener.onNonSkippableVideoShown();
                    nonSkippableListener.onNonSkippableVideoFinished();
                    nonSkippableListener.onNonSkippableVideoClosed();
                }
                else if (ad.adType == SKIPPABLE_VIDEO && skippableListener != null)
                {
                    skippableListener.onSkippableVideoShown();
                    skippableListener.onSkippableVideoFinished();
                    skippableListener.onSkippableVideoClosed();
                }
            }
        }
    }

    internal class AppodealCallbackPump : MonoBehaviour
    {
        void Update()
        {
            Appodeal.DeliverPending();
        }
    }
}

namespace AppodealAds.Unity.Common
{
    public interface ISkippableVideoAdListener
    {
        void onSkippableVideoLoaded();
        void onSkippableVideoFailedToLoad();
        void onSkippableVideoShown();
        void onSkippableVideoFinished();
        void onSkippableVideoClosed();
    }

    public interface INonSkippableVideoAdListener
    {
        void onNonSkippableVideoLoaded();
        void onNonSkippableVideoFailedToLoad();
        void onNonSkippableVideoShown();
        void onNonSkippableVideoFinished();
        void onNonSkippableVideoClosed();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }
}
