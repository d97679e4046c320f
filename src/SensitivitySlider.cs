/*
 * Applies slider changes to the joystick sensitivity and shows the value, which is read afresh on
 * each enable.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SensitivitySlider : MonoBehaviour
{
    [SerializeField]
    PlayerJoystickMovement _movement;

    [SerializeField]
    TextMeshProUGUI _text;

    void OnEnable()
    {
        // N2 gives two decimals, so 1.5 shows as "1.50".
        _text.text = _movement.GetSensitivity().ToString("N2");
    }

    public void OnSensitivityChanged(float value)
    {
        _movement.SetSensitivity(value);
        _text.text = value.ToString("N2");
    }
}
