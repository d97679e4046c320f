using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RulesTests : GameTestBase
{
    class Ping : GameEvent { }
    class SubPing : Ping { }

    [Fact]
    public void EventsIgnoreSecondSubscriptionAndUnknownRemovalAndMatchExactType()
    {
        int calls = 0;
        Events.EventDelegate<Ping> handler = e => calls++;
        Events.Instance.AddListener(handler);
        Events.Instance.AddListener(handler);
        Events.Instance.Raise(new Ping());
        Events.Instance.Raise(new SubPing());
        Assert.Equal(1, calls);
        Events.Instance.RemoveListener(handler);
        Events.Instance.RemoveListener(handler);
        Events.Instance.Raise(new Ping());
        Assert.Equal(1, calls);
    }
}
