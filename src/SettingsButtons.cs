/*
 * Each settings click flips the animator's Clicked flag and raises OnSettingsButtonPressedEvent.
 */
using UnityEngine;

public class SettingsButtons : MonoBehaviour
{
    bool _display;
    [SerializeField]
    Animator _buttonsAnimator;

    public void ClickOnSettings()
    {
        // _display starts false, so the first click sets Clicked to true.
        _display = !_display;
        _buttonsAnimator.SetBool("Clicked", _display);
        Events.Instance.Raise(new OnSettingsButtonPressedEvent());
    }
}
