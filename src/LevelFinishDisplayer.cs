/*
 * Hides a finish panel on enable and on every reset. When a level finishes, it shows the panel
 * with Show(0.3f, null) and writes the current score as a short string.
 */
using UnityEngine;
using TMPro;

public class LevelFinishDisplayer : UIElement {
    [SerializeField]
    TextMeshProUGUI _gainText;
    void OnEnable()
    {
        Hide();
        Events.Instance.AddListener<OnLevelFinishEvent>(HandleOnLevelFinish);
        Events.Instance.AddListener<OnResetGameEvent>(HandleOnResetGame);

    }
    void OnDisable()
    {
        Events.Instance.RemoveListener<OnLevelFinishEvent>(HandleOnLevelFinish);
        Events.Instance.RemoveListener<OnResetGameEvent>(HandleOnResetGame);
    }
    void HandleOnResetGame(OnResetGameEvent e)
    {
        Hide();
    }
    void HandleOnLevelFinish(OnLevelFinishEvent e)
    {
        Show(0.3f, null);
        // The text is set after Show, using the score at the moment the finish event arrives.
        _gainText.text = MonoSingleton<ScoreManager>.Instance.CurrentScore.ToShortString();
    }
}
