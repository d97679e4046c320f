/*
 * Receives store callbacks registered through VoodooSauce and turns them into game events that UI
 * components listen for. Only the first instance to wake registers. A completed purchase of the
 * no-ads product also enables premium before the purchase event is raised.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPPurchaseDelegate : MonoBehaviour, IPurchaseDelegate
{
    private static bool _registered = false;

    public const string NO_ADS_PRODUCT_ID = "io.voodoo.rockofdestruction.iap.noads";

    void Awake()
    {
        // The flag is static, so later instances, including ones from reloaded scenes, skip
        // registration.
        if (!_registered)
        {
            VoodooSauce.RegisterPurchaseDelegate(this);
            _registered = true;
        }
    }

    public void OnInitializeSuccess()
    {
        Events.Instance.Raise(new OnIAPInitializedEvent());
    }

    public void OnInitializeFailure(InitializationFailureReason reason)
    {
    }

    public void OnPurchaseComplete(string productId)
    {
        switch(productId)
        {
            case NO_ADS_PRODUCT_ID:
                VoodooSauce.EnablePremium();
                break;
        }
        // Raised for every completed product, not only the no-ads one.
        Events.Instance.Raise(new OnIAPPurchaseEvent());
    }

    public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
    {
        Events.Instance.Raise(new OnIAPPurchaseFailEvent());
    }
}
