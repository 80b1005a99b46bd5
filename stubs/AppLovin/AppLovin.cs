// Stand-in for the AppLovin ads SDK's Unity class (AppLovin): no ad network. Loading makes an ad
// ready; showing one spends it and sends the SDK's event strings to the listener object through
// SendMessage("onAppLovinEventReceived"). Each event and banner is printed.
using UnityEngine;

public static class AppLovin
{
    static string listener;
    static bool interstitial, rewarded;

    internal static void Reset() { listener = null; interstitial = rewarded = false; }

    public static void SetSdkKey(string key) { }
    public static void InitializeSdk() { }
    public static void SetIsAgeRestrictedUser(string value) { }
    public static void SetHasUserConsent(string value) { }
    public static void SetUnityAdListener(string objectName) => listener = objectName;

    public static void PreloadInterstitial() { interstitial = true; Send("LOADEDINTER"); }
    public static void LoadRewardedInterstitial() { rewarded = true; Send("LOADEDREWARDED"); }
    public static bool HasPreloadedInterstitial() => interstitial;
    public static bool IsIncentInterstitialReady() => rewarded;

    public static void ShowInterstitial()
    {
        if (!interstitial) return;
        interstitial = false;
        Send("DISPLAYEDINTER");
        Send("HIDDENINTER");
    }

    public static void ShowRewardedInterstitial()
    {
        if (!rewarded) return;
        rewarded = false;
        Send("DISPLAYEDREWARDED");
        Send("REWARDAPPROVEDINFO");
        Send("HIDDENREWARDED");
    }

    public static void ShowAd(float x, float y) => Host.Out.WriteLine($"ad: banner at {x}, {y}");

    static void Send(string ev)
    {
        Host.Out.WriteLine($"ad: {ev}");
        if (listener != null) GameObject.Find(listener)?.SendMessage("onAppLovinEventReceived", ev);
    }
}
