/*
 * Shows this button only where VoodooSauce reports that GDPR applies. The listener is added in
 * Awake and removed in OnDestroy, so it keeps hearing settings presses while the object is
 * inactive. That matters because Awake deactivates the object, and Refresh is what reactivates it.
 */
using UnityEngine;

public class GDPRButton : MonoBehaviour {

    void Awake()
    {
        gameObject.SetActive(false);
        Events.Instance.AddListener<OnSettingsButtonPressedEvent>(HandleOnSettingsButtonPressed);
    }
    void OnDestroy()
    {
        Events.Instance.RemoveListener<OnSettingsButtonPressedEvent>(HandleOnSettingsButtonPressed);
    }

    void HandleOnSettingsButtonPressed(OnSettingsButtonPressedEvent e)
    {
        Refresh();
    }

    void Refresh()
    {
        gameObject.SetActive(VoodooSauce.IsGdprApplicable());
    }

    void Start()
    {
        Refresh();
    }

    public void ShowGDPRUI()
    {
        VoodooSauce.ShowGDPRSettings(null);
    }
}
