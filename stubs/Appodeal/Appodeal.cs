// Stand-in for the Appodeal ads plug-in: each ad type loads LOAD_SECONDS after init or after being shown.
using System.Collections.Generic;
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded(bool isPrecache);
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoShown();
		void onRewardedVideoClosed(bool finished);
		void onRewardedVideoFinished(double amount, string name);
		void onRewardedVideoExpired();
	}
}

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		public const int INTERSTITIAL = 1, REWARDED_VIDEO = 2;
		public const float LOAD_SECONDS = 2;
		static readonly Dictionary<int, float> loadedAt = new Dictionary<int, float>();
		static IRewardedVideoAdListener listener;

		static void Load(int type) { loadedAt[type] = Time.realtimeSinceStartup + LOAD_SECONDS; }

		public static void initialize(string appKey, int adTypes)
		{
			loadedAt.Clear();
			foreach (int t in new[] { INTERSTITIAL, REWARDED_VIDEO })
				if ((adTypes & t) != 0) Load(t);
		}

		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener l) { listener = l; }

		public static bool isLoaded(int type) { return loadedAt.TryGetValue(type, out float t) && Time.realtimeSinceStartup >= t; }

		public static bool show(int type)
		{
			if (!isLoaded(type)) return false;
			Load(type);
			if (type == INTERSTITIAL) { Debug.Log("[Ad] interstitial shown"); return true; }
			Debug.Log("[Ad] rewarded video shown");
			// Shown, finished and closed all fire at once, inside show, and onRewardedVideoLoaded
			// never fires. In the real plug-in these callbacks follow the ad's actual loading and
			// playback.
			if (listener != null)
			{
				listener.onRewardedVideoShown();
				listener.onRewardedVideoFinished(1, "reward");
				listener.onRewardedVideoClosed(true);
			}
			return true;
		}
	}
}
