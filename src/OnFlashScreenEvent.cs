/// <summary>
/// Carries no data and exists only to signal a screen flash.
/// </summary>
public class OnFlashScreenEvent : GameEvent {
}
