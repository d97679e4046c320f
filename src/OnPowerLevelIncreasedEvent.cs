/// <summary>
/// Event types for upgrade levels, money changes, player scale changes and rewarded-video
/// availability; only the money event carries data.
/// </summary>
public class OnPowerLevelIncreasedEvent : GameEvent
{
}

public class OnOfflineEarningsLevelIncreasedEvent : GameEvent
{
}

public class OnMarketingLevelIncreasedEvent : GameEvent
{
}

public class OnSizeLevelIncreasedEvent : GameEvent
{
}

public class OnMoneyChangeEvent : GameEvent
{
    /// <summary>
    /// Change in balance, new minus old; negative when money is spent.
    /// </summary>
    public double Value { get; set; }
}

public class OnPlayerScaleChangedEvent : GameEvent
{
}

public class OnRewardedVideoAvailableEvent : GameEvent
{
}
