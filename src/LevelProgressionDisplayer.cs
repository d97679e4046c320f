/*
 * Draws level progress as the current and next level numbers, a fill amount and a character icon
 * anchored at the progress fraction. It redraws in Start and then each frame while LevelManager
 * reports that the level is progressing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelProgressionDisplayer : MonoBehaviour {
    [SerializeField]
    TextMeshProUGUI _currentLevelText;
    [SerializeField]
    TextMeshProUGUI _nextLevelText;
    [SerializeField]
    Image _fillBarImage;
    [SerializeField]
    RectTransform _characterIconTransform;
    [SerializeField]
    float _percent;


    void Start()
    {
        UpdateVisual();
    }

    void Update()
    {
        if(MonoSingleton<LevelManager>.Instance.Progressing)
        {
            UpdateVisual();
        }
    }

    void UpdateVisual()
    {
        // Level is shown plus one, so a Level of 0 displays 1 as the current level and 2 as the
        // next.
        double level = MonoSingleton<LevelManager>.Instance.Level + 1;
        // This value is not clamped here, so the fill and anchor follow GetProgressPercent as it
        // is returned.
        _percent = MonoSingleton<LevelManager>.Instance.GetProgressPercent();
        _currentLevelText.text = level.ToString();
        _nextLevelText.text = (level + 1).ToString();
        _fillBarImage.fillAmount = _percent;
        Vector2 screenPosPercent = new Vector2(_percent, 0);
        _characterIconTransform.anchorMin = screenPosPercent;
        _characterIconTransform.anchorMax = new Vector2(_percent, _characterIconTransform.anchorMax.y);
        _characterIconTransform.anchoredPosition = Vector2.zero;
    }
}
