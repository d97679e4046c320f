/*
 * Event with no data, so listeners act only on its arrival.
 */
using UnityEngine;

public class OnCollectEvent : GameEvent
{

}
