// Stand-in for the VoodooSauce publisher SDK (cohorts, GDPR, billing, ads, events).
// A plain stand-in written for this project, not the vendor's code: billing answers unpaid,
// ads are always watched unless a setting or a test says otherwise, everything is logged.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;

/// <summary>
/// Answers SDK calls from environment variables and static flags. The cohort, GDPR and video
/// availability come from GAME_COHORT, GAME_GDPR and GAME_NO_VIDEO. A purchase fails as declined
/// unless SdkTestControls approved the next one, and approved products are kept so RestorePurchases
/// can replay them. Rewarded videos count as watched unless a skip was set, and every call is
/// logged.
/// </summary>
public interface IPurchaseDelegate
{
    void OnInitializeSuccess();
    void OnInitializeFailure(InitializationFailureReason reason);
    void OnPurchaseComplete(string productId);
    void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}

public static class VoodooSauce
{
    internal static IPurchaseDelegate _delegate;
    internal static bool _approveNextPurchase;
    internal static bool _skipNextVideo;
    internal static bool _premium;
    internal static readonly List<string> _completed = new List<string>();

    public static string GetPlayerCohort()
    {
        return Environment.GetEnvironmentVariable("GAME_COHORT") ?? "";
    }

    public static bool IsGdprApplicable()
    {
        string value = Environment.GetEnvironmentVariable("GAME_GDPR");
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }
        return value != "0" && !value.Equals("false", StringComparison.OrdinalIgnoreCase);
    }

    public static void ShowGDPRSettings(Action callback)
    {
        UnityEngine.Debug.Log("[GDPR] consent screen shown");
        if (callback != null)
        {
            callback();
        }
    }

    public static void RegisterPurchaseDelegate(IPurchaseDelegate purchaseDelegate)
    {
        _delegate = purchaseDelegate;
        UnityEngine.Debug.Log("[IAP] store initialised");
        if (_delegate != null)
        {
            _delegate.OnInitializeSuccess();
        }
    }

    public static void Purchase(string productId)
    {
        UnityEngine.Debug.Log("[IAP] purchase " + productId);
        if (!_approveNextPurchase)
        {
            UnityEngine.Debug.Log("[IAP] purchase " + productId + " failed: " + PurchaseFailureReason.PaymentDeclined);
            if (_delegate != null)
            {
                _delegate.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
            }
            return;
        }
        _approveNextPurchase = false;
        if (!_completed.Contains(productId))
        {
            _completed.Add(productId);
        }
        UnityEngine.Debug.Log("[IAP] purchase " + productId + " complete");
        if (_delegate != null)
        {
            _delegate.OnPurchaseComplete(productId);
        }
    }

    public static void RestorePurchases()
    {
        UnityEngine.Debug.Log("[IAP] restore purchases (" + _completed.Count + " found)");
        if (_delegate == null)
        {
            return;
        }
        foreach (string productId in _completed.ToList())
        {
            _delegate.OnPurchaseComplete(productId);
        }
    }

    public static void EnablePremium()
    {
        _premium = true;
    }

    public static bool IsPremium()
    {
        return _premium;
    }

    public static bool IsRewardedVideoAvailable()
    {
        return string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_NO_VIDEO"));
    }

    public static void ShowRewardedVideo(Action<bool> callback)
    {
        if (!IsRewardedVideoAvailable())
        {
            UnityEngine.Debug.Log("[Ads] no rewarded video available");
            if (callback != null)
            {
                callback(false);
            }
            return;
        }
        UnityEngine.Debug.Log("[Ads] rewarded video shown");
        bool watched = !_skipNextVideo;
        _skipNextVideo = false;
        if (!watched)
        {
            UnityEngine.Debug.Log("[Ads] rewarded video skipped");
        }
        if (callback != null)
        {
            callback(watched);
        }
    }

    public static void TrackCustomEvent(string name, Dictionary<string, object> values)
    {
        string text = "[Event] " + name;
        if (values != null)
        {
            foreach (KeyValuePair<string, object> pair in values)
            {
                text += " " + pair.Key + "=" + pair.Value;
            }
        }
        UnityEngine.Debug.Log(text);
    }
}

/// <summary>
/// Test-only controls for the VoodooSauce stand-in; not part of the vendor's API.
/// </summary>
public static class SdkTestControls
{
    public static void ApproveNextPurchase()
    {
        VoodooSauce._approveNextPurchase = true;
    }

    public static void SkipNextVideo()
    {
        VoodooSauce._skipNextVideo = true;
    }

    public static void Reset()
    {
        VoodooSauce._approveNextPurchase = false;
        VoodooSauce._skipNextVideo = false;
        VoodooSauce._premium = false;
        VoodooSauce._completed.Clear();
    }
}
