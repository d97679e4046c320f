/// <summary>
/// Two score event types, each carrying a double Value.
/// </summary>
public class OnModifyScoreEvent : GameEvent
{
    public double Value;
}

public class OnScoreModifiedEvent : GameEvent
{
    public double Value { get; set; }
}
