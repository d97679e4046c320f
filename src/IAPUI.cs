/*
 * Drives the no-ads store UI from purchase events. It hides the no-ads button once the player is
 * premium, shows a thanks or failure message, and dismisses either message on the next click or
 * tap. Listeners exist only while the object is enabled, so events raised while it is inactive are
 * missed.
 */
using UnityEngine;
using TMPro;

public class IAPUI : MonoBehaviour
{
    [SerializeField]
    GameObject NoAdsButton;

    [SerializeField]
    UIElement ThanksForPurchaseGameObject;

    [SerializeField]
    UIElement PurchaseFailedGameObject;

    /// <summary>
    /// Set when either message is shown, so clicks in Update do nothing while no message is up.
    /// </summary>
    bool _messageDisplayed = false;

    void OnEnable()
    {
        Events.Instance.AddListener<OnIAPInitializedEvent>(HandleOnIAPInitialized);
        Events.Instance.AddListener<OnIAPPurchaseEvent>(HandleOnIAPPurchase);
        Events.Instance.AddListener<OnIAPPurchaseFailEvent>(HandleOnIAPPurchaseFail);
    }

    void HandleOnIAPPurchaseFail(OnIAPPurchaseFailEvent e)
    {
        _messageDisplayed = true;
        PurchaseFailedGameObject.Show();
    }


    void OnDisable()
    {
        Events.Instance.RemoveListener<OnIAPInitializedEvent>(HandleOnIAPInitialized);
        Events.Instance.RemoveListener<OnIAPPurchaseEvent>(HandleOnIAPPurchase);
        Events.Instance.RemoveListener<OnIAPPurchaseFailEvent>(HandleOnIAPPurchaseFail);
    }

    void HandleOnIAPInitialized(OnIAPInitializedEvent e)
    {
        NoAdsButton.SetActive(!VoodooSauce.IsPremium());
    }

    void HandleOnIAPPurchase(OnIAPPurchaseEvent e)
    {
        NoAdsButton.SetActive(!VoodooSauce.IsPremium());
        _messageDisplayed = true;
        ThanksForPurchaseGameObject.Show();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && _messageDisplayed)
        {
            ThanksForPurchaseGameObject.Hide();
            PurchaseFailedGameObject.Hide();
            _messageDisplayed = false;
        }
    }

    public void RestorePurchases()
    {
        VoodooSauce.RestorePurchases();
    }

    public void PurchaseNoAds()
    {
        VoodooSauce.Purchase(IAPPurchaseDelegate.NO_ADS_PRODUCT_ID);
    }
}
