/*
 * Draws a distance bar with the current distance, the best distance and the ProgressBar's top
 * distance as text, along with a fill amount and two icons placed by fraction. It redraws in
 * Start, on every game reset, and each frame while the player is playing. The two serialized
 * percent fields are overwritten on each redraw, so they only show the last values used.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BestScoreProgressBar : MonoBehaviour {
    [SerializeField]
    TextMeshProUGUI _nextLevelText;
    [SerializeField]
    TextMeshProUGUI _bestScoreText;
    [SerializeField]
    TextMeshProUGUI _currentDistanceText;
    [SerializeField]
    Image _fillBarImage;
    [SerializeField]
    RectTransform _characterIconTransform;
    [SerializeField]
    RectTransform _bestScoreIconTransform;
    [SerializeField]
    float _percent;
    [SerializeField]
    float _bestScorePercent;

    void OnEnable()
    {
        Events.Instance.AddListener<OnResetGameEvent>(HandleOnResetGame);

    }
    void OnDisable()
    {
        Events.Instance.RemoveListener<OnResetGameEvent>(HandleOnResetGame);
    }

    /// <summary>
    /// Redraws after a reset because Update skips redrawing while the player is not playing.
    /// </summary>
    void HandleOnResetGame(OnResetGameEvent e)
    {
        UpdateVisual();
    }


    void Start () {
        UpdateVisual();
	}
	
	void Update () {
		if(MonoSingleton<Player>.Instance.Playing)
        {
            UpdateVisual();
        }	
	}

    void UpdateVisual()
    {
        _bestScoreText.text = MonoSingleton<ProgressBar>.Instance.BestDistance.ToString("0");
        // Negative distances are shown as 0.
        _currentDistanceText.text = Mathf.Max(0, MonoSingleton<Player>.Instance.GetDistanceTraveled()).ToString("0");
        // Clamping keeps the fill and anchors inside the bar. For example, a percent of 1.3 is
        // drawn as 1 and -0.2 is drawn as 0.
        _percent = Mathf.Clamp01(MonoSingleton<ProgressBar>.Instance.GetPlayerDistancePercent());
        _bestScorePercent = Mathf.Clamp01(MonoSingleton<ProgressBar>.Instance.GetBestDistancePercent());
        _nextLevelText.text = MonoSingleton<ProgressBar>.Instance.TopDistance.ToString("0");
        _fillBarImage.fillAmount = _percent;
        Vector2 screenPosPercent = new Vector2(_percent, 0);
        Vector2 screenPosPercentBestScore = new Vector2(_bestScorePercent, 0);
        // Both horizontal anchors move to the fraction, so the icon slides without stretching.
        // anchoredPosition is zeroed so no old offset remains.
        _characterIconTransform.anchorMin = screenPosPercent;
        _characterIconTransform.anchorMax = new Vector2(_percent, _characterIconTransform.anchorMax.y);
        _characterIconTransform.anchoredPosition = Vector2.zero;
        // The best-score icon stays hidden until a best distance greater than zero exists.
        _bestScoreIconTransform.gameObject.SetActive(MonoSingleton<ProgressBar>.Instance.BestDistance > 0);
        // The best-score icon is anchored the same way as the character icon, so it slides to its
        // fraction without stretching.
        _bestScoreIconTransform.anchorMin = screenPosPercentBestScore;
        _bestScoreIconTransform.anchorMax = new Vector2(_bestScorePercent, _bestScoreIconTransform.anchorMax.y);
        _bestScoreIconTransform.anchoredPosition = Vector2.zero;
    }
}
