/*
 * Toggles pausing from one button, swapping the pause button for play and settings buttons while
 * paused. Time stops by setting the global time scale to zero and resumes at one. Each launch
 * event resets the buttons to the unpaused layout, but it does not restore the time scale itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMode : MonoBehaviour
{
    public Sprite PauseImg;
    public GameObject PlayButton;
    public GameObject PauseButton;
    public GameObject SettingsButton;


    bool PauseEnable;
    Sprite ActualImg;

    void Awake()
    {
    }

    void OnEnable()
    {
        Events.Instance.AddListener<OnLaunchGameEvent>(HandleOnLaunchGame);
    }

    void OnDisable()
    {
        Events.Instance.RemoveListener<OnLaunchGameEvent>(HandleOnLaunchGame);
    }

    void HandleOnLaunchGame(OnLaunchGameEvent @event)
    {
        Init();
    }
    void Init()
    {
        // Clearing the flag makes the next press pause.
        PauseEnable = false;
        PauseButton.SetActive(true);
        PauseButton.GetComponent<Image>().sprite = PauseImg;
        PlayButton.SetActive(false);
        SettingsButton.SetActive(false);
    }

    public void PauseModeButton()
    {
        PauseEnable = !PauseEnable;
        if (PauseEnable)
        {
            // This is global and stops all scaled time, not just this object.
            Time.timeScale = 0f;
            PauseButton.SetActive(false);
            PlayButton.SetActive(true);
            SettingsButton.SetActive(true);
        }
        else
        {
            Time.timeScale = 1f;
            PauseButton.SetActive(true);
            PlayButton.SetActive(false);
            SettingsButton.SetActive(false);
        }

    }
}
