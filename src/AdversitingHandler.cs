/*
 * Shows video ads through the Appodeal Unity SDK and pays the player in-game money when a video
 * closes. LoadIfNotExists lazily creates the single instance. Its private constructor initializes
 * the SDK at most once per process and registers this object for skippable, non-skippable and
 * rewarded video callbacks. ShowVideo asks the SDK for a non-skippable video and clears
 * weCanSeeVideosNow while it plays. The SDK's failed and closed callbacks lead to DoOnFail and
 * DoOnClosed, which count leftVideosToSee down, set weCanSeeVideosNow again and, on close, add
 * PerVideoMoneyIncrease to the saved money.
 */
using MelsaVex.VRSystem;
using UnityEngine;


namespace MelsaVex.VRSystem
{
	/// <summary>
	/// A plain class rather than a MonoBehaviour, so its Update runs only when other code calls it;
	/// it implements the listener interfaces so the SDK can call back into it.
	/// </summary>
	public class AdversitingHandler : AppodealAds.Unity.Common.INonSkippableVideoAdListener, AppodealAds.Unity.Common.IPermissionGrantedListener, AppodealAds.Unity.Common.IRewardedVideoAdListener, AppodealAds.Unity.Common.ISkippableVideoAdListener
	{
		/// <summary>
		/// The constructor sets this only while it is null, so the first instance stays the one in
		/// use.
		/// </summary>
		public static AdversitingHandler Singleton = null;

		/// <summary>
		/// Static flag so the SDK initialize call runs at most once, even if a later handler is
		/// built after Singleton is cleared.
		/// </summary>
		public static bool ADDS_ALREADY_STARTED = false;

		/// <summary>
		/// Countdown in seconds to the next periodic video; refilled from
		/// TIME_PERIOD_TO_SHOW_ADVERTISING each time it reaches zero.
		/// </summary>
		private float timeBetweenAutomaticVideos = 0f;

		/// <summary>
		/// Decremented by a failed show, a failed load or a close, and clamped at zero; a value
		/// still positive after the decrement is shown as "&lt;n&gt; videos left!".
		/// </summary>
		public int leftVideosToSee = 0;
		public int PerVideoMoneyIncrease = 2500;

		/// <summary>
		/// False from a successful ShowVideo until the SDK reports the video closed or failed.
		/// </summary>
		public bool weCanSeeVideosNow = true;

		/// <summary>
		/// Seconds until the first automatic video; once set to 999999 it effectively never fires
		/// again.
		/// </summary>
		private float showVideoInTheBeginningCounter = 9f;

		/// <summary>
		/// Private, so new instances come only through LoadIfNotExists; zone is used only in log
		/// text.
		/// </summary>
		private AdversitingHandler (string zone)
		{
			if (Singleton == null)
			{
				Singleton = this;

				LoadAppodealAdds("AdversitingHandler in zone "+zone);

				timeBetweenAutomaticVideos = AdvertisingConfig.TIME_PERIOD_TO_SHOW_ADVERTISING;
			}
		}

		private void OnDestroy ()
		{
			Singleton = null;
		}

		public void Update ()
		{
			//show a video in the beginning
			if (showVideoInTheBeginningCounter <= 0f)
			{
				// Pushed far out so the start video fires only once.
				showVideoInTheBeginningCounter = 999999f;
				ShowVideo(true, "AdversitingHandler:Update A");
			}
			showVideoInTheBeginningCounter -= Time.deltaTime;

			// A period of zero or less turns off periodic videos, but the start video still plays.
			if (AdvertisingConfig.TIME_PERIOD_TO_SHOW_ADVERTISING > 0f)
			{
				if (timeBetweenAutomaticVideos <= 0f)
				{
					timeBetweenAutomaticVideos = AdvertisingConfig.TIME_PERIOD_TO_SHOW_ADVERTISING;
					// A periodic video also cancels a pending start video, so the two do not both
					// fire.
					showVideoInTheBeginningCounter = 999999f;
					ShowVideo(true, "AdversitingHandler:Update B");
				}
				timeBetweenAutomaticVideos -= Time.deltaTime;
			}
		}

		public void ShowVideo (bool rewarded, string zone)
		{
			Debug.Log("ShowVideo -> "+zone);

			// Makes sure the handler exists and the callbacks are registered before the SDK is
			// asked to show anything.
			LoadIfNotExists("ShowVideo in "+zone);

			if (AdvertisingConfig.ADVERTISING_ENABLED)
			{
				if (AdversitingHandler.Singleton != null)
				{
					// False means the SDK showed nothing; the attempt counts as used and no money
					// is paid.
					bool isLoaded = ShowAppodealVideo (rewarded);

					if (isLoaded)
					{
						if (ItemShopHandler.Singleton) ItemShopHandler.Singleton.ShowSpecificStoreInformation("Watching\nvideo!", 0.5f);
						
						AdversitingHandler.Singleton.weCanSeeVideosNow = false;
					}
					else
					{
						if (ItemShopHandler.Singleton) ItemShopHandler.Singleton.ShowSpecificStoreInformation("Video\ndisabled!", 0.5f);
						
						leftVideosToSee--;
						if (leftVideosToSee <= 0) leftVideosToSee = 0;
						weCanSeeVideosNow = true;
					}
				}
			}
			else
			{
				if (ItemShopHandler.Singleton) ItemShopHandler.Singleton.ShowSpecificStoreInformation("Debug mode!", 0.5f);
				
				// With advertising turned off, the reward is paid and saved at once without any
				// video, and the remaining count is reset.
				SavegamesHandler.Singleton.parameters.playerMoney += PerVideoMoneyIncrease;
				leftVideosToSee = 0;
				SavegamesHandler.Singleton.SaveConfig();
			}
		}

		/// <summary>
		/// Reached from the three failed-to-load callbacks and pays nothing. Example:
		/// leftVideosToSee 3 becomes 2 and "2 videos left!" is shown; 1 becomes 0 and no count
		/// message appears.
		/// </summary>
		public void DoOnFail()
		{
			if (ItemShopHandler.Singleton) ItemShopHandler.Singleton.ShowSpecificStoreInformation("Problem\nloading\nvideos!", 0.5f);
			
			leftVideosToSee--;
			if (leftVideosToSee <= 0) leftVideosToSee = 0;

			if (leftVideosToSee > 0)
			{
				if (ItemShopHandler.Singleton) ItemShopHandler.Singleton.ShowSpecificStoreInformation(leftVideosToSee+" videos left!", 0.5f);
			}
			
			weCanSeeVideosNow = true;
		}

		/// <summary>
		/// Reached from the three closed callbacks, so money is paid for each closed video whether
		/// or not its finished callback came first; the new total is saved at once.
		/// </summary>
		public void DoOnClosed()
		{
			leftVideosToSee--;
			if (leftVideosToSee <= 0) leftVideosToSee = 0;

			if (leftVideosToSee > 0)
			{
				if (ItemShopHandler.Singleton) ItemShopHandler.Singleton.ShowSpecificStoreInformation(leftVideosToSee+" videos left!", 0.5f);
			}
			
			weCanSeeVideosNow = true;
			
			SavegamesHandler.Singleton.parameters.playerMoney += PerVideoMoneyIncrease;
			SavegamesHandler.Singleton.SaveConfig();
		}

		/// <summary>
		/// Does nothing if an instance already exists, so the SDK callbacks are registered only
		/// once.
		/// </summary>
		public static void LoadIfNotExists (string zone)
		{
			if (Singleton == null)
			{
				Singleton = new AdversitingHandler(zone);
			}
		}
		
		private void LoadAppodealAdds (string zone)
		{
			// Initialization is skipped while advertising is off, but the three callback
			// registrations below still run.
			if (AdvertisingConfig.ADVERTISING_ENABLED)
			{
				if (!ADDS_ALREADY_STARTED)
				{
					Debug.Log("initialize appodeal in zone "+zone);

					// The location permission check is turned off before initialize, and only the
					// non-skippable video type is initialized.
					AppodealAds.Unity.Api.Appodeal.disableLocationPermissionCheck ();
					AppodealAds.Unity.Api.Appodeal.initialize (AdvertisingConfig.APPODEAL_KEY, 
					AppodealAds.Unity.Api.Appodeal.NON_SKIPPABLE_VIDEO); 

					ADDS_ALREADY_STARTED = true;
				}
			}

			AppodealAds.Unity.Api.Appodeal.setSkippableVideoCallbacks (this);
			AppodealAds.Unity.Api.Appodeal.setNonSkippableVideoCallbacks (this);
			AppodealAds.Unity.Api.Appodeal.setRewardedVideoCallbacks (this);
		}
		
		private bool ShowAppodealVideo (bool rewarded)
		{
			return AppodealAds.Unity.Api.Appodeal.show (AppodealAds.Unity.Api.Appodeal.NON_SKIPPABLE_VIDEO);
		}

		/// <summary>
		/// The skippable, non-skippable and rewarded groups behave alike: failed-to-load goes to
		/// DoOnFail, closed goes to DoOnClosed, and the rest only log.
		/// </summary>
		public void onSkippableVideoLoaded() { Debug.Log("onVideoLoaded"); }
		public void onSkippableVideoFailedToLoad() { Debug.Log("onVideoFailedToLoad"); DoOnFail();}
		public void onSkippableVideoShown() { Debug.Log("onVideoShown"); }
		public void onSkippableVideoFinished() { Debug.Log("onVideoFinished"); }
		public void onSkippableVideoClosed() { Debug.Log("onVideoClosed"); DoOnClosed();}

		public void onNonSkippableVideoLoaded() { Debug.Log("onNonSkippableVideoLoaded"); }
		public void onNonSkippableVideoFailedToLoad() { Debug.Log("onNonSkippableVideoFailedToLoad"); DoOnFail();}
		public void onNonSkippableVideoShown() { Debug.Log("onNonSkippableVideoShown"); }
		public void onNonSkippableVideoFinished() { Debug.Log("onNonSkippableVideoFinished"); }
		public void onNonSkippableVideoClosed() { Debug.Log("onNonSkippableVideoClosed"); DoOnClosed();}

		public void onRewardedVideoLoaded() { Debug.Log("onRewardedVideoLoaded"); }
		public void onRewardedVideoFailedToLoad() { Debug.Log("onRewardedVideoFailedToLoad"); DoOnFail();}
		public void onRewardedVideoShown() { Debug.Log("onRewardedVideoShown"); }
		public void onRewardedVideoFinished(int amount, string name) { Debug.Log("onRewardedVideoFinished"); }
		public void onRewardedVideoClosed() { Debug.Log("onRewardedVideoClosed"); DoOnClosed();}

		// INTERSTITIAL AD Callbacks
		public void onInterstitialLoaded() { Debug.Log("onInterstitialLoaded"); }
		/// <summary>
		/// Interstitial events only log and change no state.
		/// </summary>
		public void onInterstitialFailedToLoad() { Debug.Log("onInterstitialFailedToLoad"); }
		public void onInterstitialShown() { Debug.Log("onInterstitialShown"); }
		public void onInterstitialClosed() { Debug.Log("onInterstitialClosed"); }
		public void onInterstitialClicked() { Debug.Log("onInterstitialClicked"); }
		
		// PERMISION GRANTED FOR MARSHMALLOW Callbacks
		public void writeExternalStorageResponse(int result)
		{
			// A result of 0 is logged as granted and any other value as refused; no other action
			// follows.
			if (result == 0){
				Debug.Log("WRITE_EXTERNAL_STORAGE permission granted");
			}
			else{
				Debug.Log("WRITE_EXTERNAL_STORAGE permission grant refused");
			}
		}
		public void accessCoarseLocationResponse(int result)
		{
			if (result == 0){
				Debug.Log("ACCESS_COARSE_LOCATION permission granted");
			}
			else{
				Debug.Log("ACCESS_COARSE_LOCATION permission grant refused");
			}
		}
	}
}
