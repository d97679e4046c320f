/// <summary>
/// Empty event type that carries no data; only its type is signalled.
/// </summary>
public class OnNewBestScoreEvent : GameEvent
{
}
