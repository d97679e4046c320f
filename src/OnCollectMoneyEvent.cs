/*
 * Event for collected money. IsRewardedVideo makes listeners pick the stronger shake and the
 * rewarded particle set.
 */
using UnityEngine;

public class OnCollectMoneyEvent : GameEvent
{
    public bool IsRewardedVideo;
}
