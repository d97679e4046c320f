/// <summary>
/// Empty event types signalling store initialization, a completed purchase and a failed purchase.
/// </summary>
public class OnIAPInitializedEvent : GameEvent
{
}

public class OnIAPPurchaseEvent : GameEvent
{
}

public class OnIAPPurchaseFailEvent : GameEvent
{
}
