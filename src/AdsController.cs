/*
 * Wraps the Appodeal SDK for interstitial and rewarded video ads. ShowAds decides by a falling
 * chance whether to show an interstitial. ShowRewardedAds asks the player through a native alert,
 * and the alert's button handler plays the video. When the video finishes, this component's
 * listener adds REWARD_EXP experience to Account.
 */
using UnityEngine;
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AdsController : MonoBehaviour, IRewardedVideoAdListener
{
    public bool isTestMode;

    public const int REWARD_EXP = 300;

    /// <summary>
    /// Chance, in percent, of an interstitial for each ad already shown; the last entry applies to
    /// every later call.
    /// </summary>
    static int[] adProbabilities = new int[] { 100, 70, 70, 30 };

    public static bool isFreeSkipTimeUsed = false;

    static int adsShown = 0;

    public static event Action OnRewardEarned;

    void Start()
    {
        // Paired with the unsubscribe in OnDestroy so a destroyed controller no longer receives
        // alert clicks.
        Prime31.EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
        Debug.Log("===Init Ads");
        string appKey = "YOUR_APPODEAL_APP_KEY";
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
        Appodeal.setRewardedVideoCallbacks (this);
    }

    void OnDestroy()
    {
        Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
    }

    static bool ShowInterstitialAd()
    {
        Debug.Log("***** Is interstitial loaded " );
        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
            return true;
        }
        return false;
    }

    public static bool ShowAds(bool isForce = false)
    {
        // Random.Range with ints gives 0–99, so the first entry of 100 always passes. After one ad
        // is shown the chance is 70%, and from the third ad on it is 30%.
        bool isShownAd = adProbabilities[Mathf.Clamp(adsShown, 0, adProbabilities.Length - 1)] > UnityEngine.Random.Range(0, 100);

        if (isShownAd || isForce)
        {
            if (ShowInterstitialAd())
            {
                // The count, and with it the falling chance, advances only when an ad is actually
                // shown.
                adsShown++;
            }
            else
            {
                // False only when an ad was chosen or forced but none had loaded; skipping the ad
                // by chance still returns true.
                return false;
            }
        }
        return true;
    }

    public static void ShowRewardedAds()
    {
        if (IsRewardedAdsReady())
        {
            Prime31.EtceteraAndroid.showAlert(I18n.GetString("ui.skiptime.alert.title"), I18n.GetString("ui.skiptime.alert.text"),
                I18n.GetString("ui.skiptime.alert.yes"), I18n.GetString("ui.skiptime.alert.no"));
        }
        else
        {
            Prime31.EtceteraAndroid.showToast(I18n.GetString("ui.notification_no_ads"), true);
        }
    }

    void alertButtonClickedEvent(string obj)
    {
        // The clicked button is matched by its localized label, so this must use the same key that
        // ShowRewardedAds passed as the yes button.
        if(obj == I18n.GetString("ui.skiptime.alert.yes"))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
    }

    public static bool IsRewardedAdsReady()
    {
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }

    #region IRewardedVideoAdListener implementation

    /**
             * Called when Rewarded video has been loaded
             */
    void IRewardedVideoAdListener.onRewardedVideoLoaded (bool isPrecache)
    {
    }

    /**
             * Called when Rewarded video has failed to load
             */
    void IRewardedVideoAdListener.onRewardedVideoFailedToLoad ()
    {
    }

    /**
             * Called when Rewarded video has been shown
             */
    void IRewardedVideoAdListener.onRewardedVideoShown ()
    {
    }

    /**
             * Called when Rewarded video has been closed
             */
    void IRewardedVideoAdListener.onRewardedVideoClosed (bool finished)
    {
    }

    void IRewardedVideoAdListener.onRewardedVideoFinished(double amount, string name)
    {
        Debug.Log("**onRewardedVideoFinished");
        // The experience is granted one second later through a coroutine on this component. Going
        // through the Experience setter means the reward can trigger level-ups and saves.
        StartCoroutine(Actions.DelayCall(() =>
        {
            Account.Experience += REWARD_EXP ;
        }, 1));
        Debug.Log("**reward added");
    }

    void IRewardedVideoAdListener.onRewardedVideoExpired()
    {
    }



    #endregion
}
