/*
 * Shows one Google Mobile Ads banner or interstitial; the serialized adType picks which for each
 * component. Init must run first: it picks the ad unit ID for the platform, builds the ad, and
 * sets isInitialize, which Show and Hide check. The ad objects and the interstitial guard flag are
 * static, so all AdMobController instances share them. Interstitials reload themselves after they
 * fail to load or are closed, so one is usually ready or loading.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System.Collections.Generic;
using UniRx;
using System;

public class AdMobController : MonoBehaviour {
    public enum AdType {
        Banner,
        Interstitial
    }

    [SerializeField]
    private string androidAdId;

    [SerializeField]
    private string iOSAdId;

    [SerializeField]
    private AdType adType;

    public static BannerView bannerView;
    public static InterstitialAd interstitial;

    private string adUnitId;

    [SerializeField]
    private List<string> testDevices;
    private static bool isInterstitialInit = false;

    /// <summary>
    /// インタースティシャル読み込み最大試行回数
    /// </summary>
    private static readonly int InterStitialLoadRetryNum = 5;
    /// <summary>
    /// インタースティシャル読み込み試行間隔
    /// </summary>
    private static readonly double InterStitialLoadRetryInterval = 500;

    public bool isInitialize = false;

    public void Init() {
        // Any non-iPhone runtime, including the editor, uses the Android ID.
        adUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? iOSAdId : androidAdId;
        // Each call to Init appends these six IDs to the serialized list again.
        testDevices.Add("TEST_DEVICE_ID_1");
        testDevices.Add("TEST_DEVICE_ID_2");
        testDevices.Add("TEST_DEVICE_ID_3");
        testDevices.Add("TEST_DEVICE_ID_4");
        testDevices.Add("TEST_DEVICE_ID_5");
        testDevices.Add("TEST_DEVICE_ID_6");

        if (adType == AdType.Banner) {
            RequestBanner();
        }else {
            RequestInterstitial();
        }

        isInitialize = true;
    }

    public void Show() {
        // Before Init there is no ad object, so the call does nothing.
        if (!isInitialize) return;
        if (adType == AdType.Banner) {
            bannerView.Show();
        }else {
            ShowInterstitialRequest();
        }
    }

    private void ShowInterstitialRequest() {
        bool isShow = false;
        // Polls for a loaded interstitial every 500 ms. TakeWhile passes ticks 0 to 4, so there
        // are at most five checks, the last about 2.5 s after the call. If nothing has loaded by
        // then, nothing is shown. Once isShow is set, the next tick fails the predicate and ends
        // the subscription.
        Observable.Interval(TimeSpan.FromMilliseconds(InterStitialLoadRetryInterval))
            .TakeWhile(x => x < InterStitialLoadRetryNum && !isShow)
            .Subscribe(x =>
            {
                if (!isShow && interstitial.IsLoaded())
                {
                    isShow = true;

                    interstitial.Show();
                }
            });
    }

    public bool IsLoadedInterstitial() {
        return interstitial.IsLoaded();
    }

    public void Hide() {
        if (!isInitialize) return;
        if (adType == AdType.Banner) {
            bannerView.Hide();
        }
    }

    private void RequestBanner() {
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);

        // Create an empty ad request.
        AdRequest request = GetRequest();
        // Load the banner with the request.
        bannerView.LoadAd(request);
        // The banner loads hidden and appears only when Show is called.
        bannerView.Hide();
    }

    private void RequestInterstitial() {
        // The flag is static, so a second controller or a second Init reuses the interstitial
        // already loading.
        if (isInterstitialInit) return;
        isInterstitialInit = true;

        // Initialize an InterstitialAd.
        interstitial = new InterstitialAd(adUnitId);
        // Create an empty ad request.
        AdRequest request = GetRequest();

        // A failed load destroys the ad and requests a new one at once. The flag is cleared first
        // so the recursive call is not blocked.
        interstitial.OnAdFailedToLoad += (sender, e) => {
            interstitial.Destroy();
            isInterstitialInit = false;
            RequestInterstitial();
        };

        // Closing a shown ad prepares the next one in the same way, so later Show calls have an ad
        // to poll for.
        interstitial.OnAdClosed += (sender, e) => {
            interstitial.Destroy();
            isInterstitialInit = false;
            RequestInterstitial();
        };

        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    private AdRequest GetRequest() {
        AdRequest request;

        var builder = new AdRequest.Builder();
        // The simulator is always a test device, in addition to the listed IDs.
        builder.AddTestDevice("SIMULATOR");
        foreach (var testDevice in testDevices) {
            builder.AddTestDevice(testDevice);
        }
        // Create an empty ad request.
        request = builder.Build();

        return request;
    }
}
