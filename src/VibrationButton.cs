/*
 * Toggles vibration from a button and keeps MobileHapticManager's flag in sync with a saved
 * "vibrations" setting that defaults to on. On enable, the saved value is pushed into the manager.
 * Each click flips it, saves it and updates the button sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class VibrationButton : MonoBehaviour
{
    [SerializeField]
    Image _vibrationBtnImage;

    [SerializeField]
    Sprite _vibrationEnabledSprite;

    [SerializeField]
    Sprite _vibrationDisabledSprite;

    /// <summary>
    /// The value loads lazily, so SaveManager is first touched in OnEnable rather than at
    /// construction.
    /// </summary>
    PersistentVariable<bool> _enabledVibration = new PersistentVariable<bool>("vibrations", true);

    void OnEnable()
    {
        MobileHapticManager.Instance.EnableVibrations = _enabledVibration.Value;
        Refresh();
    }

    public void OnClick()
    {
        MobileHapticManager.Instance.EnableVibrations = !MobileHapticManager.Instance.EnableVibrations;
        _enabledVibration.Value = MobileHapticManager.Instance.EnableVibrations;
        if(MobileHapticManager.Instance.EnableVibrations)
        {
            // Plays one haptic pulse only when vibration is switched on, so the player feels the
            // change.
            MobileHapticManager.Instance.Vibrate(MobileHapticManager.E_FeedBackType.Failure);
        }
        Refresh();
    }

    void Refresh()
    {
        _vibrationBtnImage.sprite = MobileHapticManager.Instance.EnableVibrations ? _vibrationEnabledSprite : _vibrationDisabledSprite;
    }
}
