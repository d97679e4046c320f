/*
 * Shows the player's balance and, on each increase, flashes the gained amount with a
 * punch-and-fade animation driven by money-change events.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class MoneyDisplayer : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _text;

    [SerializeField]
    private TextMeshProUGUI _gainText;

    /// <summary>
    /// Punch, fade-in and delayed fade-out tweens of the gain label, kept so a new gain can end
    /// them.
    /// </summary>
    private Tweener[] _tween = new Tweener[3];

    private void OnEnable()
    {
        _text.text = "$" + PlayerStats.Instance.Money.ToShortString();
        _gainText.text = string.Empty;

        Events.Instance.AddListener<OnMoneyChangeEvent>(HandleOnMoneyChange);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnMoneyChangeEvent>(HandleOnMoneyChange);
    }

    private void HandleOnMoneyChange(OnMoneyChangeEvent e)
    {
        // Spending (a negative change) and zero changes skip the animation and only refresh the
        // total.
        if (e.Value > 0)
        {
            for (int i = 0; i < 3; i++)
            {
                if (_tween[i] != null)
                {
                    // Completing the old tweens first stops a pending fade-out from hiding the new
                    // amount.
                    _tween[i].Kill(true);
                }
            }
            
            _gainText.text = "$" + e.Value.ToShortString();
            _tween[0] = _gainText.rectTransform.DOPunchScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f, 7, 0.8f);
            _tween[1] = _gainText.DOFade(1f, 0.05f);
            _tween[2] = _gainText.DOFade(0f, 0.5f).SetDelay(2f);
        }

        _text.text = "$" + PlayerStats.Instance.Money.ToShortString();
    }
}
