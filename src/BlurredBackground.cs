/// <summary>
/// Shows a blurred overlay on each game reset while the persistent "needsTutorial" flag is still
/// true. Before showing it, Money is raised to exactly the power cost whenever it is lower. The
/// overlay is hidden on enable. The first power-level increase clears the flag for good and calls
/// Hide(0.1f, null).
/// </summary>
public class BlurredBackground : UIElement {
    PersistentVariable<bool> _needsTutorial = new PersistentVariable<bool>("needsTutorial", true);
    void OnEnable()
    {
        Hide();
        Events.Instance.AddListener<OnResetGameEvent>(HandleOnResetGame);
        Events.Instance.AddListener<OnPowerLevelIncreasedEvent>(HandleOnPowerLevelIncreased);

    }
    void OnDisable()
    {
        Events.Instance.RemoveListener<OnResetGameEvent>(HandleOnResetGame);
        Events.Instance.RemoveListener<OnPowerLevelIncreasedEvent>(HandleOnPowerLevelIncreased);
    }

    void HandleOnPowerLevelIncreased(OnPowerLevelIncreasedEvent e)
    {
        if (_needsTutorial.Value)
        {
            _needsTutorial.Value = false;
            Hide(0.1f, null);
        }
    }

    void HandleOnResetGame(OnResetGameEvent e)
    {
        if (_needsTutorial.Value)
        {
            if (MonoSingleton<PlayerStats>.Instance.Money < MonoSingleton<PlayerStats>.Instance.GetPowerCost())
            {
                MonoSingleton<PlayerStats>.Instance.Money = MonoSingleton<PlayerStats>.Instance.GetPowerCost();
            }
            Show();
        }
    }
}
