/// <summary>
/// Empty event type raised by SettingsButtons on each settings click.
/// </summary>
public class OnSettingsButtonPressedEvent : GameEvent { }
